using QuareFen.Data;
using System;
using System.Buffers;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
namespace QuareFen.Data
{
    [JsonSerializable(typeof(InstallConfigurationData))]
    [GeneratedCode("System.Text.Json.SourceGeneration", "8.0.9.3103")]
    public class JsonSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private static readonly JsonSerializerOptions s_defaultOptions = new JsonSerializerOptions();

        public static JsonSourceGenerationContext Default { get; } = new JsonSourceGenerationContext(new JsonSerializerOptions(s_defaultOptions));
        protected override JsonSerializerOptions GeneratedSerializerOptions { get; } = s_defaultOptions;

        public JsonSourceGenerationContext() : base(null)
        {
        }

        public JsonSourceGenerationContext(JsonSerializerOptions options) : base(options)
        {
        }

        private static JsonPropertyInfo[] InstallConfigurationDataPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[28];

            var info0 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Version,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Version = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Version",
                JsonPropertyName = "version"
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<int>(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Referrer,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Referrer = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Referrer",
                JsonPropertyName = "referrer"
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

            var info2 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).ExchangeCode,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).ExchangeCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ExchangeCode",
                JsonPropertyName = "xchange"
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);

            var info3 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).AccountId,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).AccountId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AccountId",
                JsonPropertyName = "aid"
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo<string>(options, info3);

            var info4 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).ActivationKey,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).ActivationKey = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ActivationKey",
                JsonPropertyName = "activationKey"
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo<string>(options, info4);

            var info5 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = (JsonConverter<string>)ExpandConverter(typeof(string), new AnalyticsIdConverter(), options),
                Getter = static (obj) => ((InstallConfigurationData)obj).AnalyticsId,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).AnalyticsId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AnalyticsId",
                JsonPropertyName = "_ga"
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo<string>(options, info5);

            var info6 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Fbp,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Fbp = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Fbp",
                JsonPropertyName = "_fbp"
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo<string>(options, info6);

            var info7 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Fbc,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Fbc = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Fbc",
                JsonPropertyName = "_fbc"
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo<string>(options, info7);

            var info8 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Permile,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Permile = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Permile",
                JsonPropertyName = "permile"
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo<string>(options, info8);

            var info9 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).CountryCode,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).CountryCode = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CountryCode",
                JsonPropertyName = "countryCode"
            };
            properties[9] = JsonMetadataServices.CreatePropertyInfo<string>(options, info9);

            var info10 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).MediaSource,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).MediaSource = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "MediaSource",
                JsonPropertyName = "media_source"
            };
            properties[10] = JsonMetadataServices.CreatePropertyInfo<string>(options, info10);

            var info11 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Medium,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Medium = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Medium",
                JsonPropertyName = "medium"
            };
            properties[11] = JsonMetadataServices.CreatePropertyInfo<string>(options, info11);

            var info12 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Campaign,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Campaign = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Campaign",
                JsonPropertyName = "campaign"
            };
            properties[12] = JsonMetadataServices.CreatePropertyInfo<string>(options, info12);

            var info13 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).InstallerId,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).InstallerId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "InstallerId",
                JsonPropertyName = "iid"
            };
            properties[13] = JsonMetadataServices.CreatePropertyInfo<string>(options, info13);

            var info14 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4ElranexOfficePrimary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4ElranexOfficePrimary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4ElranexOfficePrimary",
                JsonPropertyName = "ga4_mobioffice_primary"
            };
            properties[14] = JsonMetadataServices.CreatePropertyInfo<string>(options, info14);

            var info15 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4ElranexOfficeSecondary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4ElranexOfficeSecondary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4ElranexOfficeSecondary",
                JsonPropertyName = "ga4_mobioffice_secondary"
            };
            properties[15] = JsonMetadataServices.CreatePropertyInfo<string>(options, info15);

            var info16 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4ElranexPdfPrimary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4ElranexPdfPrimary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4ElranexPdfPrimary",
                JsonPropertyName = "ga4_mobipdf_primary"
            };
            properties[16] = JsonMetadataServices.CreatePropertyInfo<string>(options, info16);

            var info17 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4ElranexPdfSecondary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4ElranexPdfSecondary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4ElranexPdfSecondary",
                JsonPropertyName = "ga4_mobipdf_secondary"
            };
            properties[17] = JsonMetadataServices.CreatePropertyInfo<string>(options, info17);

            var info18 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4ElranexDrivePrimary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4ElranexDrivePrimary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4ElranexDrivePrimary",
                JsonPropertyName = "ga4_mobidrive_primary"
            };
            properties[18] = JsonMetadataServices.CreatePropertyInfo<string>(options, info18);

            var info19 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4ElranexDriveSecondary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4ElranexDriveSecondary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4ElranexDriveSecondary",
                JsonPropertyName = "ga4_mobidrive_secondary"
            };
            properties[19] = JsonMetadataServices.CreatePropertyInfo<string>(options, info19);

            var info20 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4QuareFenPrimary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4QuareFenPrimary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4QuareFenPrimary",
                JsonPropertyName = "ga4_quarefen_primary"
            };
            properties[20] = JsonMetadataServices.CreatePropertyInfo<string>(options, info20);

            var info21 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).GA4QuareFenSecondary,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).GA4QuareFenSecondary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GA4QuareFenSecondary",
                JsonPropertyName = "ga4_quarefen_secondary"
            };
            properties[21] = JsonMetadataServices.CreatePropertyInfo<string>(options, info21);

            var info22 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).IsAutoGenerated,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).IsAutoGenerated = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsAutoGenerated",
                JsonPropertyName = "is_auto_generated"
            };
            properties[22] = JsonMetadataServices.CreatePropertyInfo<int>(options, info22);

            var info23 = new JsonPropertyInfoValues<IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = (JsonConverter<IEnumerable<string>>)ExpandConverter(typeof(IEnumerable<string>), new CommaSeparatedStringConverter(), options),
                Getter = static (obj) => ((InstallConfigurationData)obj).Products,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Products = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Products",
                JsonPropertyName = "products"
            };
            properties[23] = JsonMetadataServices.CreatePropertyInfo<IEnumerable<string>>(options, info23);

            var info24 = new JsonPropertyInfoValues<IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = (JsonConverter<IEnumerable<string>>)ExpandConverter(typeof(IEnumerable<string>), new CommaSeparatedStringConverter(), options),
                Getter = static (obj) => ((InstallConfigurationData)obj).OptionalModules,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).OptionalModules = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OptionalModules",
                JsonPropertyName = "optional_modules"
            };
            properties[24] = JsonMetadataServices.CreatePropertyInfo<IEnumerable<string>>(options, info24);

            var info25 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).DownloadWebSite,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).DownloadWebSite = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DownloadWebSite",
                JsonPropertyName = "download_web_site"
            };
            properties[25] = JsonMetadataServices.CreatePropertyInfo<string>(options, info25);

            var info26 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).DownloadPagePath,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).DownloadPagePath = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "DownloadPagePath",
                JsonPropertyName = "download_page_path"
            };
            properties[26] = JsonMetadataServices.CreatePropertyInfo<string>(options, info26);

            var info27 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(InstallConfigurationData),
                Converter = null,
                Getter = static (obj) => ((InstallConfigurationData)obj).Partner,
                Setter = static (obj, value) => ((InstallConfigurationData)obj).Partner = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Partner",
                JsonPropertyName = "instProvider"
            };
            properties[27] = JsonMetadataServices.CreatePropertyInfo<string>(options, info27);
            return properties;
        }

        private JsonTypeInfo<InstallConfigurationData>? _InstallConfigurationData;
        public JsonTypeInfo<InstallConfigurationData> InstallConfigurationData => _InstallConfigurationData ??= (JsonTypeInfo<InstallConfigurationData>)Options.GetTypeInfo(typeof(InstallConfigurationData));

        private JsonTypeInfo<InstallConfigurationData> Create_InstallConfigurationData(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<InstallConfigurationData>(options, out JsonTypeInfo<InstallConfigurationData> jsonTypeInfo))
            {
                var objectInfo = new JsonObjectInfoValues<InstallConfigurationData>
                {
                    ObjectCreator = static () => new InstallConfigurationData(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => InstallConfigurationDataPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    SerializeHandler = null
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<InstallConfigurationData>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private JsonTypeInfo<IEnumerable<string>>? _IEnumerableString;
        public JsonTypeInfo<IEnumerable<string>> IEnumerableString => _IEnumerableString ??= (JsonTypeInfo<IEnumerable<string>>)Options.GetTypeInfo(typeof(IEnumerable<string>));

        private JsonTypeInfo<IEnumerable<string>> Create_IEnumerableString(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<IEnumerable<string>>(options, out JsonTypeInfo<IEnumerable<string>> jsonTypeInfo))
            {
                var collectionInfo = new JsonCollectionInfoValues<IEnumerable<string>>
                {
                    ObjectCreator = null,
                    SerializeHandler = IEnumerableStringSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateIEnumerableInfo<IEnumerable<string>, string>(options, collectionInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private void IEnumerableStringSerializeHandler(Utf8JsonWriter writer, IEnumerable<string>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else
            {
                writer.WriteStartArray();
                foreach (string value_i in value)
                {
                    writer.WriteStringValue(value_i);
                }
                writer.WriteEndArray();
            }
        }

        private JsonTypeInfo<int>? _Int32;
        public JsonTypeInfo<int> Int32 => _Int32 ??= (JsonTypeInfo<int>)Options.GetTypeInfo(typeof(int));

        private JsonTypeInfo<int> Create_Int32(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<int> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<int>(options, JsonMetadataServices.Int32Converter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private JsonTypeInfo<string>? _String;
        public JsonTypeInfo<string> String => _String ??= (JsonTypeInfo<string>)Options.GetTypeInfo(typeof(string));

        private JsonTypeInfo<string> Create_String(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter(options, out JsonTypeInfo<string> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<string>(options, JsonMetadataServices.StringConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static bool TryGetTypeInfoForRuntimeCustomConverter<TJsonMetadataType>(JsonSerializerOptions options, out JsonTypeInfo<TJsonMetadataType> jsonTypeInfo)
        {
            var converter = GetRuntimeConverterForType(typeof(TJsonMetadataType), options);
            if (converter != null)
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<TJsonMetadataType>(options, converter);
                return true;
            }

            jsonTypeInfo = null!;
            return false;
        }

        private static JsonConverter? GetRuntimeConverterForType(Type type, JsonSerializerOptions options)
        {
            for (int i = 0; i < options.Converters.Count; i++)
            {
                JsonConverter? converter = options.Converters[i];
                if (converter?.CanConvert(type) == true)
                {
                    return ExpandConverter(type, converter, options, validateCanConvert: false);
                }
            }

            return null;
        }

        private static JsonConverter ExpandConverter(Type type, JsonConverter converter, JsonSerializerOptions options, bool validateCanConvert = true)
        {
            if (validateCanConvert && !converter.CanConvert(type))
            {
                throw new InvalidOperationException($"The converter '{converter.GetType()}' is not compatible with the type '{type}'.");
            }

            if (converter is JsonConverterFactory factory)
            {
                converter = factory.CreateConverter(type, options)!;
                if (converter is null or JsonConverterFactory)
                {
                    throw new InvalidOperationException($"The converter '{factory.GetType()}' cannot return null or a JsonConverterFactory instance.");
                }
            }

            return converter;
        }
        public override JsonTypeInfo? GetTypeInfo(Type type)
        {
            Options.TryGetTypeInfo(type, out JsonTypeInfo? typeInfo);
            return typeInfo;
        }
        JsonTypeInfo? IJsonTypeInfoResolver.GetTypeInfo(Type type, JsonSerializerOptions options)
        {
            if (type == typeof(InstallConfigurationData))
            {
                return Create_InstallConfigurationData(options);
            }

            if (type == typeof(IEnumerable<string>))
            {
                return Create_IEnumerableString(options);
            }

            if (type == typeof(int))
            {
                return Create_Int32(options);
            }

            if (type == typeof(string))
            {
                return Create_String(options);
            }

            return null;
        }
    }
}
