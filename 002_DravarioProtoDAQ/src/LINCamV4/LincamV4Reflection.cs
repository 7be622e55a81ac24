/*
 * Builds, once per process, the Protocol Buffers file descriptor for the camera's message schema
 * and ties each message in it to its .NET class, parser and property names, so serialization and
 * reflection over Telemetry, Settings, Profile, State, DataHeader and the ClockConfig enum resolve
 * to the right types. The static constructor does all the work: it turns an embedded base64 blob
 * into descriptor bytes, then hands them to the protobuf runtime together with the base schema's
 * descriptor this one depends on. The runtime runs that constructor before the first access to the
 * holder class, so callers need no explicit setup call.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dravario.Proto.DAQ.LINCamV4 {

  /// <summary>Holder for reflection information generated from dravario/proto/lincam_v4.proto</summary>
  public static class LincamV4Reflection {
    #region Descriptor
    /// <summary>
    /// Assigned only in the static constructor and never afterwards, so every read sees the same
    /// instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;
    /// <summary>
    /// Reading this property triggers the static constructor on first use; if that constructor
    /// threw, every access throws TypeInitializationException instead of returning null.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Runs at most once, under the runtime's type-initialization lock, so concurrent first readers
    /// of Descriptor all wait for the single build.
    /// </summary>
    static LincamV4Reflection() {
      // The pieces form one base64 string only when joined in exactly this order, since each chunk
      // ends mid-sequence; a dropped, reordered or altered chunk makes FromBase64String throw
      // FormatException or yields bytes the descriptor parser rejects, and either failure leaves
      // this whole class unusable for the rest of the process.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CiFwaG90b25zY29yZS9wcm90by9saW5jYW1fdjQucHJvdG8SH3Bob3RvbnNj",
            "b3JlLnByb3RvLmRhcS5saW5jYW1fdjQaHHBob3RvbnNjb3JlL3Byb3RvL2Jh",
            "c2UucHJvdG8iuwYKCVRlbGVtZXRyeRISCgpzZXNzaW9uX2lkGAEgASgJEg4K",
            "BnVwdGltZRgCIAEoDRIZChF0ZWxlbWV0cnlfdGlja19wcxgDIAEoDRIcChRk",
            "ZXRlY3Rvcl90ZW1wZXJhdHVyZRgEIAMoAhIRCglhY3R1YWxfaHYYBSABKA0S",
            "GgoScGhvdG9jYXRob2RlX2lzX29uGAYgASgIEhIKCmJlZXBfaXNfb24YByAB",
            "KAgSFwoPY29vbGluZ19wbHVnZ2VkGAggASgIEhQKDG92ZXJleHBvc3VyZRgJ",
            "IAEoCBITCgtvdmVyaGVhdGluZxgKIAEoCBIeChZvdmVyZXhwb3N1cmVfbWNw",
            "X2NvdW50GAsgASgNEh4KFm92ZXJleHBvc3VyZV9jc2FfY291bnQYDCABKA0S",
            "HgoWb3ZlcmV4cG9zdXJlX3RkY19jb3VudBgNIAEoDRI6Cg9mcGdhX2J1aWxk",
            "X3RpbWUYZCABKAsyIS5waG90b25zY29yZS5iYXNlLkRhdGVUaW1lTWVzc2Fn",
            "ZRIXCg9mcGdhX2J1aWxkX2hhc2gYZSABKAkSEgoKZnBnYV9ib2FyZBhmIAEo",
            "CRIbChNtYWluX2JvYXJkX3JldmlzaW9uGGcgASgJEhgKEGZwZ2FfdGVtcGVy",
            "YXR1cmUYaCADKAISFgoNY291bnRfdGRjX3JlZhjIASADKA0SGwoSY291bnRf",
            "dGRjX2RldGVjdG9yGMkBIAMoDRIXCg5jb3VudF90ZGNfZ3BpbhjKASADKA0S",
            "EgoJY291bnRfbWNwGMsBIAMoDRISCgljb3VudF9jc2EYzAEgAygNEhcKDmNv",
            "dW50X2NmZF96ZXJvGM0BIAMoDRIcChNjb3VudF9jZmRfdGhyZXNob2xkGM4B",
            "IAMoDRIcChNjb3VudF9jaGFyZ2Vfc3Ryb2JlGM8BIAMoDRIaChFjb3VudF9j",
            "aGFyZ2VfdmV0bxjQASADKA0SSQoTYWN0dWFsX2Nsb2NrX2NvbmZpZxgoIAEo",
            "DjIsLnBob3RvbnNjb3JlLnByb3RvLmRhcS5saW5jYW1fdjQuQ2xvY2tDb25m",
            "aWcSGAoPY2xvY2tfZnJlcXVlbmN5GKwCIAEoASKoBgoIU2V0dGluZ3MSFwoK",
            "YWxhcm1fYmVlcBgBIAEoCEgAiAEBEhwKD3Bob3RvY2F0aG9kZV9vbhgCIAEo",
            "CEgBiAEBEhMKBmNvb2w1dhgDIAEoCEgCiAEBEhQKB2Nvb2wxMnYYBCABKAhI",
            "A4gBARIZCgxmZ2VuX2RpdmlkZXIYCiABKA1IBIgBARIVCghodl9sZXZlbBgL",
            "IAEoDUgFiAEBEhUKCGNmZF96ZXJvGAwgASgNSAaIAQESGgoNY2ZkX3RocmVz",
            "aG9sZBgNIAEoDUgHiAEBEhsKDnRkY19zdGFydF9yaXNlGBQgASgISAiIAQES",
            "GgoNdGRjX3N0b3BfcmlzZRgVIAEoCEgJiAEBEiEKFHZ0YWNfc3RhcnRfb2Zm",
            "c2V0X3BzGBYgASgFSAqIAQESHwoSZW5hYmxlX2dwaW5fc3RyZWFtGB4gASgI",
            "SAuIAQESIgoVZW5hYmxlX3JlZl90ZGNfc3RyZWFtGB8gASgISAyIAQESJAoX",
            "ZW5hYmxlX25vbl92YWxpZF9ldmVudHMYICABKAhIDYgBARJHCgxjbG9ja19j",
            "b25maWcYKCABKA4yLC5waG90b25zY29yZS5wcm90by5kYXEubGluY2FtX3Y0",
            "LkNsb2NrQ29uZmlnSA6IAQESHQoQZW5hYmxlX2NhbGlicmF0ZRhkIAEoCEgP",
            "iAEBQg0KC19hbGFybV9iZWVwQhIKEF9waG90b2NhdGhvZGVfb25CCQoHX2Nv",
            "b2w1dkIKCghfY29vbDEydkIPCg1fZmdlbl9kaXZpZGVyQgsKCV9odl9sZXZl",
            "bEILCglfY2ZkX3plcm9CEAoOX2NmZF90aHJlc2hvbGRCEQoPX3RkY19zdGFy",
            "dF9yaXNlQhAKDl90ZGNfc3RvcF9yaXNlQhcKFV92dGFjX3N0YXJ0X29mZnNl",
            "dF9wc0IVChNfZW5hYmxlX2dwaW5fc3RyZWFtQhgKFl9lbmFibGVfcmVmX3Rk",
            "Y19zdHJlYW1CGgoYX2VuYWJsZV9ub25fdmFsaWRfZXZlbnRzQg8KDV9jbG9j",
            "a19jb25maWdCEwoRX2VuYWJsZV9jYWxpYnJhdGUi+wIKB1Byb2ZpbGUSFQoN",
            "c2VyaWFsX251bWJlchgBIAEoCRITCgtzeXN0ZW1fZ3VpZBgCIAEoCRIWCg5l",
            "bGVjdHJvbmljc19zbhgDIAEoCRITCgtkZXRlY3Rvcl9zbhgEIAEoCRIZChFw",
            "aG90b2NhdGhvZGVfdHlwZRgFIAEoCRISCgpub21pbmFsX2h2GAYgASgNEj0K",
            "EnByb2ZpbGVfYnVpbGRfdGltZRgHIAEoCzIhLnBob3RvbnNjb3JlLmJhc2Uu",
            "RGF0ZVRpbWVNZXNzYWdlEkMKEGRlZmF1bHRfc2V0dGluZ3MYCiABKAsyKS5w",
            "aG90b25zY29yZS5wcm90by5kYXEubGluY2FtX3Y0LlNldHRpbmdzEhMKC3Zh",
            "bGlkX2FfbWluGBQgASgNEhMKC3ZhbGlkX2FfbWF4GBUgASgNEhMKC3ZhbGlk",
            "X3FfbWluGBYgASgNEhMKC3ZhbGlkX3FfbWF4GBcgASgNEhAKCGludGVybmFs",
            "GGQgASgMIr4BCgVTdGF0ZRI9Cgl0ZWxlbWV0cnkYASABKAsyKi5waG90b25z",
            "Y29yZS5wcm90by5kYXEubGluY2FtX3Y0LlRlbGVtZXRyeRI7CghzZXR0aW5n",
            "cxgCIAEoCzIpLnBob3RvbnNjb3JlLnByb3RvLmRhcS5saW5jYW1fdjQuU2V0",
            "dGluZ3MSOQoHcHJvZmlsZRgDIAEoCzIoLnBob3RvbnNjb3JlLnByb3RvLmRh",
            "cS5saW5jYW1fdjQuUHJvZmlsZSKtAgoKRGF0YUhlYWRlchITCgt0b3RhbF9i",
            "eXRlcxgBIAEoBRJKCghkYXRhX21hcBgCIAMoCzI4LnBob3RvbnNjb3JlLnBy",
            "b3RvLmRhcS5saW5jYW1fdjQuRGF0YUhlYWRlci5EYXRhTWFwRW50cnkaWwoF",
            "U2xpY2USFAoMb2Zmc2V0X2J5dGVzGAEgASgFEg0KBWl0ZW1zGAIgASgFEi0K",
            "CXR5cGVfY29kZRgDIAEoDjIaLnBob3RvbnNjb3JlLmJhc2UuVHlwZUNvZGUa",
            "YQoMRGF0YU1hcEVudHJ5EgsKA2tleRgBIAEoCRJACgV2YWx1ZRgCIAEoCzIx",
            "LnBob3RvbnNjb3JlLnByb3RvLmRhcS5saW5jYW1fdjQuRGF0YUhlYWRlci5T",
            "bGljZToCOAEqPwoLQ2xvY2tDb25maWcSDQoJVU5ERUZJTkVEEAASDAoISU5U",
            "RVJOQUwQARITCg9FWFRFUk5BTF8xMF9NSFoQAkIhqgIeUGhvdG9uc2NvcmUu",
            "UHJvdG8uREFRLkxJTkNhbVY0YgZwcm90bzM="));
      // FromGeneratedCode parses the bytes, resolves the schema's imports against the base
      // descriptor passed in the dependency array, and binds each message by position. So the
      // GeneratedClrTypeInfo entries must follow the order the messages appear in the schema, and
      // each property-name array must list one name per field in field order. Settings alone
      // passes a second array of oneof names, one per field, which gives every setting its own
      // presence case, so an unset value can be told apart from a zero or false one. DataHeader
      // carries nested entries: Slice with its three properties, and a trailing null that holds
      // the place of the DataMap entry message, which has no class of its own. ClockConfig is the
      // only top-level enum registered.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dravario.Proto.Base.BaseReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Dravario.Proto.DAQ.LINCamV4.ClockConfig), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.Telemetry), global::Dravario.Proto.DAQ.LINCamV4.Telemetry.Parser, new[]{ "SessionId", "Uptime", "TelemetryTickPs", "DetectorTemperature", "ActualHv", "PhotocathodeIsOn", "BeepIsOn", "CoolingPlugged", "Overexposure", "Overheating", "OverexposureMcpCount", "OverexposureCsaCount", "OverexposureTdcCount", "FpgaBuildTime", "FpgaBuildHash", "FpgaBoard", "MainBoardRevision", "FpgaTemperature", "CountTdcRef", "CountTdcDetector", "CountTdcGpin", "CountMcp", "CountCsa", "CountCfdZero", "CountCfdThreshold", "CountChargeStrobe", "CountChargeVeto", "ActualClockConfig", "ClockFrequency" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.Settings), global::Dravario.Proto.DAQ.LINCamV4.Settings.Parser, new[]{ "AlarmBeep", "PhotocathodeOn", "Cool5V", "Cool12V", "FgenDivider", "HvLevel", "CfdZero", "CfdThreshold", "TdcStartRise", "TdcStopRise", "VtacStartOffsetPs", "EnableGpinStream", "EnableRefTdcStream", "EnableNonValidEvents", "ClockConfig", "EnableCalibrate" }, new[]{ "AlarmBeep", "PhotocathodeOn", "Cool5V", "Cool12V", "FgenDivider", "HvLevel", "CfdZero", "CfdThreshold", "TdcStartRise", "TdcStopRise", "VtacStartOffsetPs", "EnableGpinStream", "EnableRefTdcStream", "EnableNonValidEvents", "ClockConfig", "EnableCalibrate" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.Profile), global::Dravario.Proto.DAQ.LINCamV4.Profile.Parser, new[]{ "SerialNumber", "SystemGuid", "ElectronicsSn", "DetectorSn", "PhotocathodeType", "NominalHv", "ProfileBuildTime", "DefaultSettings", "ValidAMin", "ValidAMax", "ValidQMin", "ValidQMax", "Internal" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.State), global::Dravario.Proto.DAQ.LINCamV4.State.Parser, new[]{ "Telemetry", "Settings", "Profile" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.DataHeader), global::Dravario.Proto.DAQ.LINCamV4.DataHeader.Parser, new[]{ "TotalBytes", "DataMap" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.DataHeader.Types.Slice), global::Dravario.Proto.DAQ.LINCamV4.DataHeader.Types.Slice.Parser, new[]{ "OffsetBytes", "Items", "TypeCode" }, null, null, null, null), null, })
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
