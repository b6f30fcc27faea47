/*
 * Supplies the image URIs as a read-only list.
 */
using System;
using System.Collections.Generic;

namespace QuareFen.AppCenter;

public interface IImageUrisProvider
{
    IReadOnlyList<Uri> GetUris();
}
