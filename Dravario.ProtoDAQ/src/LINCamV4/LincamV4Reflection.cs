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
            "Ch5kcmF2YXJpby9wcm90by9saW5jYW1fdjQucHJvdG8SHGRyYXZhcmlvLnBy",
            "b3RvLmRhcS5saW5jYW1fdjQaGWRyYXZhcmlvL3Byb3RvL2Jhc2UucHJvdG8i",
            "tQYKCVRlbGVtZXRyeRISCgpzZXNzaW9uX2lkGAEgASgJEg4KBnVwdGltZRgC",
            "IAEoDRIZChF0ZWxlbWV0cnlfdGlja19wcxgDIAEoDRIcChRkZXRlY3Rvcl90",
            "ZW1wZXJhdHVyZRgEIAMoAhIRCglhY3R1YWxfaHYYBSABKA0SGgoScGhvdG9j",
            "YXRob2RlX2lzX29uGAYgASgIEhIKCmJlZXBfaXNfb24YByABKAgSFwoPY29v",
            "bGluZ19wbHVnZ2VkGAggASgIEhQKDG92ZXJleHBvc3VyZRgJIAEoCBITCgtv",
            "dmVyaGVhdGluZxgKIAEoCBIeChZvdmVyZXhwb3N1cmVfbWNwX2NvdW50GAsg",
            "ASgNEh4KFm92ZXJleHBvc3VyZV9jc2FfY291bnQYDCABKA0SHgoWb3ZlcmV4",
            "cG9zdXJlX3RkY19jb3VudBgNIAEoDRI3Cg9mcGdhX2J1aWxkX3RpbWUYZCAB",
            "KAsyHi5kcmF2YXJpby5iYXNlLkRhdGVUaW1lTWVzc2FnZRIXCg9mcGdhX2J1",
            "aWxkX2hhc2gYZSABKAkSEgoKZnBnYV9ib2FyZBhmIAEoCRIbChNtYWluX2Jv",
            "YXJkX3JldmlzaW9uGGcgASgJEhgKEGZwZ2FfdGVtcGVyYXR1cmUYaCADKAIS",
            "FgoNY291bnRfdGRjX3JlZhjIASADKA0SGwoSY291bnRfdGRjX2RldGVjdG9y",
            "GMkBIAMoDRIXCg5jb3VudF90ZGNfZ3BpbhjKASADKA0SEgoJY291bnRfbWNw",
            "GMsBIAMoDRISCgljb3VudF9jc2EYzAEgAygNEhcKDmNvdW50X2NmZF96ZXJv",
            "GM0BIAMoDRIcChNjb3VudF9jZmRfdGhyZXNob2xkGM4BIAMoDRIcChNjb3Vu",
            "dF9jaGFyZ2Vfc3Ryb2JlGM8BIAMoDRIaChFjb3VudF9jaGFyZ2VfdmV0bxjQ",
            "ASADKA0SRgoTYWN0dWFsX2Nsb2NrX2NvbmZpZxgoIAEoDjIpLmRyYXZhcmlv",
            "LnByb3RvLmRhcS5saW5jYW1fdjQuQ2xvY2tDb25maWcSGAoPY2xvY2tfZnJl",
            "cXVlbmN5GKwCIAEoASLCBgoIU2V0dGluZ3MSFwoKYWxhcm1fYmVlcBgBIAEo",
            "CEgAiAEBEhwKD3Bob3RvY2F0aG9kZV9vbhgCIAEoCEgBiAEBEhMKBmNvb2w1",
            "dhgDIAEoCEgCiAEBEhQKB2Nvb2wxMnYYBCABKAhIA4gBARIZCgxmZ2VuX2Rp",
            "dmlkZXIYCiABKA1IBIgBARIVCghodl9sZXZlbBgLIAEoDUgFiAEBEhUKCGNm",
            "ZF96ZXJvGAwgASgNSAaIAQESGgoNY2ZkX3RocmVzaG9sZBgNIAEoDUgHiAEB",
            "EhsKDnRkY19zdGFydF9yaXNlGBQgASgISAiIAQESGgoNdGRjX3N0b3Bfcmlz",
            "ZRgVIAEoCEgJiAEBEiEKFHZ0YWNfc3RhcnRfb2Zmc2V0X3BzGBYgASgFSAqI",
            "AQESHwoSZW5hYmxlX2dwaW5fc3RyZWFtGB4gASgISAuIAQESIgoVZW5hYmxl",
            "X3JlZl90ZGNfc3RyZWFtGB8gASgISAyIAQESJAoXZW5hYmxlX25vbl92YWxp",
            "ZF9ldmVudHMYICABKAhIDYgBARJECgxjbG9ja19jb25maWcYKCABKA4yKS5k",
            "cmF2YXJpby5wcm90by5kYXEubGluY2FtX3Y0LkNsb2NrQ29uZmlnSA6IAQES",
            "HQoQZW5hYmxlX2NhbGlicmF0ZRhkIAEoCEgPiAEBEhsKEnBvc2l0aW9uX3Ry",
            "YW5zZm9ybRjIASADKAFCDQoLX2FsYXJtX2JlZXBCEgoQX3Bob3RvY2F0aG9k",
            "ZV9vbkIJCgdfY29vbDV2QgoKCF9jb29sMTJ2Qg8KDV9mZ2VuX2RpdmlkZXJC",
            "CwoJX2h2X2xldmVsQgsKCV9jZmRfemVyb0IQCg5fY2ZkX3RocmVzaG9sZEIR",
            "Cg9fdGRjX3N0YXJ0X3Jpc2VCEAoOX3RkY19zdG9wX3Jpc2VCFwoVX3Z0YWNf",
            "c3RhcnRfb2Zmc2V0X3BzQhUKE19lbmFibGVfZ3Bpbl9zdHJlYW1CGAoWX2Vu",
            "YWJsZV9yZWZfdGRjX3N0cmVhbUIaChhfZW5hYmxlX25vbl92YWxpZF9ldmVu",
            "dHNCDwoNX2Nsb2NrX2NvbmZpZ0ITChFfZW5hYmxlX2NhbGlicmF0ZSL1AgoH",
            "UHJvZmlsZRIVCg1zZXJpYWxfbnVtYmVyGAEgASgJEhMKC3N5c3RlbV9ndWlk",
            "GAIgASgJEhYKDmVsZWN0cm9uaWNzX3NuGAMgASgJEhMKC2RldGVjdG9yX3Nu",
            "GAQgASgJEhkKEXBob3RvY2F0aG9kZV90eXBlGAUgASgJEhIKCm5vbWluYWxf",
            "aHYYBiABKA0SOgoScHJvZmlsZV9idWlsZF90aW1lGAcgASgLMh4uZHJhdmFy",
            "aW8uYmFzZS5EYXRlVGltZU1lc3NhZ2USQAoQZGVmYXVsdF9zZXR0aW5ncxgK",
            "IAEoCzImLmRyYXZhcmlvLnByb3RvLmRhcS5saW5jYW1fdjQuU2V0dGluZ3MS",
            "EwoLdmFsaWRfYV9taW4YFCABKA0SEwoLdmFsaWRfYV9tYXgYFSABKA0SEwoL",
            "dmFsaWRfcV9taW4YFiABKA0SEwoLdmFsaWRfcV9tYXgYFyABKA0SEAoIaW50",
            "ZXJuYWwYZCABKAwitQEKBVN0YXRlEjoKCXRlbGVtZXRyeRgBIAEoCzInLmRy",
            "YXZhcmlvLnByb3RvLmRhcS5saW5jYW1fdjQuVGVsZW1ldHJ5EjgKCHNldHRp",
            "bmdzGAIgASgLMiYuZHJhdmFyaW8ucHJvdG8uZGFxLmxpbmNhbV92NC5TZXR0",
            "aW5ncxI2Cgdwcm9maWxlGAMgASgLMiUuZHJhdmFyaW8ucHJvdG8uZGFxLmxp",
            "bmNhbV92NC5Qcm9maWxlIqQCCgpEYXRhSGVhZGVyEhMKC3RvdGFsX2J5dGVz",
            "GAEgASgFEkcKCGRhdGFfbWFwGAIgAygLMjUuZHJhdmFyaW8ucHJvdG8uZGFx",
            "LmxpbmNhbV92NC5EYXRhSGVhZGVyLkRhdGFNYXBFbnRyeRpYCgVTbGljZRIU",
            "CgxvZmZzZXRfYnl0ZXMYASABKAUSDQoFaXRlbXMYAiABKAUSKgoJdHlwZV9j",
            "b2RlGAMgASgOMhcuZHJhdmFyaW8uYmFzZS5UeXBlQ29kZRpeCgxEYXRhTWFw",
            "RW50cnkSCwoDa2V5GAEgASgJEj0KBXZhbHVlGAIgASgLMi4uZHJhdmFyaW8u",
            "cHJvdG8uZGFxLmxpbmNhbV92NC5EYXRhSGVhZGVyLlNsaWNlOgI4ASo/CgtD",
            "bG9ja0NvbmZpZxINCglVTkRFRklORUQQABIMCghJTlRFUk5BTBABEhMKD0VY",
            "VEVSTkFMXzEwX01IWhACQh6qAhtEcmF2YXJpby5Qcm90by5EQVEuTElOQ2Ft",
            "VjRiBnByb3RvMw=="));
      // FromGeneratedCode parses the bytes, resolves the schema's imports against the base
      // descriptor passed in the dependency array, and binds each message by position. So the
      // GeneratedClrTypeInfo entries must follow the order the messages appear in the schema, and
      // each property-name array must list one name per field in field order. Settings alone
      // passes a second array of oneof names, one per singular field, which gives each its own
      // presence case, so an unset value can be told apart from a zero or false one. DataHeader
      // carries nested entries: Slice with its three properties, and a trailing null that holds
      // the place of the DataMap entry message, which has no class of its own. ClockConfig is the
      // only top-level enum registered.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dravario.Proto.Base.BaseReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Dravario.Proto.DAQ.LINCamV4.ClockConfig), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.Telemetry), global::Dravario.Proto.DAQ.LINCamV4.Telemetry.Parser, new[]{ "SessionId", "Uptime", "TelemetryTickPs", "DetectorTemperature", "ActualHv", "PhotocathodeIsOn", "BeepIsOn", "CoolingPlugged", "Overexposure", "Overheating", "OverexposureMcpCount", "OverexposureCsaCount", "OverexposureTdcCount", "FpgaBuildTime", "FpgaBuildHash", "FpgaBoard", "MainBoardRevision", "FpgaTemperature", "CountTdcRef", "CountTdcDetector", "CountTdcGpin", "CountMcp", "CountCsa", "CountCfdZero", "CountCfdThreshold", "CountChargeStrobe", "CountChargeVeto", "ActualClockConfig", "ClockFrequency" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.Settings), global::Dravario.Proto.DAQ.LINCamV4.Settings.Parser, new[]{ "AlarmBeep", "PhotocathodeOn", "Cool5V", "Cool12V", "FgenDivider", "HvLevel", "CfdZero", "CfdThreshold", "TdcStartRise", "TdcStopRise", "VtacStartOffsetPs", "EnableGpinStream", "EnableRefTdcStream", "EnableNonValidEvents", "ClockConfig", "EnableCalibrate", "PositionTransform" }, new[]{ "AlarmBeep", "PhotocathodeOn", "Cool5V", "Cool12V", "FgenDivider", "HvLevel", "CfdZero", "CfdThreshold", "TdcStartRise", "TdcStopRise", "VtacStartOffsetPs", "EnableGpinStream", "EnableRefTdcStream", "EnableNonValidEvents", "ClockConfig", "EnableCalibrate" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.Profile), global::Dravario.Proto.DAQ.LINCamV4.Profile.Parser, new[]{ "SerialNumber", "SystemGuid", "ElectronicsSn", "DetectorSn", "PhotocathodeType", "NominalHv", "ProfileBuildTime", "DefaultSettings", "ValidAMin", "ValidAMax", "ValidQMin", "ValidQMax", "Internal" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.State), global::Dravario.Proto.DAQ.LINCamV4.State.Parser, new[]{ "Telemetry", "Settings", "Profile" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.DataHeader), global::Dravario.Proto.DAQ.LINCamV4.DataHeader.Parser, new[]{ "TotalBytes", "DataMap" }, null, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINCamV4.DataHeader.Types.Slice), global::Dravario.Proto.DAQ.LINCamV4.DataHeader.Types.Slice.Parser, new[]{ "OffsetBytes", "Items", "TypeCode" }, null, null, null, null), null, })
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
