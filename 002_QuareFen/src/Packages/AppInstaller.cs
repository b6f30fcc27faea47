/*
 * Immutable records describe an app installer: its own address and version, one main package, one
 * main bundle, and sequences of optional and dependency packages, each with a name, publisher,
 * address and version.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace QuareFen.Packages;

public record AppInstaller(Uri Uri, Version Version, MainPackage MainPackage, MainBundle MainBundle, IEnumerable<OptionalPackage> OptionalPackages, IEnumerable<DependencyPackage> DependencyPackages);
public record MainPackage(string Name, string Publisher, Uri Uri, Version Version);
public record MainBundle(string Name, string Publisher, Uri Uri, Version Version);
public record OptionalPackage(string Name, string Publisher, Uri Uri, Version Version);
/// <summary>
/// Only dependency packages record a processor architecture, kept as a plain string.
/// </summary>
public record DependencyPackage(string Name, string Publisher, string ProcessorArchitecture, Uri Uri, Version Version);
