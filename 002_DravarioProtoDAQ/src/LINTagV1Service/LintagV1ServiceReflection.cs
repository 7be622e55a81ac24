/*
 * Builds the protobuf file descriptor for the tagger's service definitions. It holds enums for
 * edge slope, correlator type, histogram bin size and recorder state. It also holds messages for
 * state requests, setting an IP address, correlator settings and histograms, and recorder status,
 * saving path and start/stop requests. The static constructor decodes the descriptor from embedded
 * bytes, links it to the tagger message descriptor and the base descriptor it imports, and stores
 * it for Descriptor. Each message type is registered with its parser and property names, so
 * protobuf reflection can map fields to properties.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Dravario.Proto.DAQ.LINTagV1Service {

  /// <summary>Holder for reflection information generated from dravario/proto/lintag_v1_service.proto</summary>
  public static class LintagV1ServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for dravario/proto/lintag_v1_service.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // The first read of this property triggers the static constructor, so callers always get the
      // fully linked descriptor. If that construction failed, the runtime throws a
      // type-initialization exception here instead.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor and never changed afterwards, so every reader shares
    /// one descriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once per process, before the first access to Descriptor. It also reads the two imported
    /// descriptors, which forces their own static constructors to run first, so the dependency
    /// chain is built from the bottom up.
    /// </summary>
    static LintagV1ServiceReflection() {
      // The base64 text is split into pieces and joined before decoding, and the pieces mean
      // nothing on their own. Any edit must keep the joined text valid base64, or decoding throws
      // and type initialization fails.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "CilwaG90b25zY29yZS9wcm90by9saW50YWdfdjFfc2VydmljZS5wcm90bxIf",
            "cGhvdG9uc2NvcmUuZGFxLkxJTlRhZ1YxU2VydmljZRohcGhvdG9uc2NvcmUv",
            "cHJvdG8vbGludGFnX3YxLnByb3RvGhxwaG90b25zY29yZS9wcm90by9iYXNl",
            "LnByb3RvIg4KDFN0YXRlUmVxdWVzdCIiCgxTZXRJcFJlcXVlc3QSEgoKaXBf",
            "YWRkcmVzcxgBIAEoCSIbChlDb3JyZWxhdG9yU2V0dGluZ3NSZXF1ZXN0IpcE",
            "ChJDb3JyZWxhdG9yU2V0dGluZ3MSGgoNc3RhcnRfY2hhbm5lbBgBIAEoBUgA",
            "iAEBEkAKC3N0YXJ0X3Nsb3BlGAIgASgOMiYucGhvdG9uc2NvcmUuZGFxLkxJ",
            "TlRhZ1YxU2VydmljZS5TbG9wZUgBiAEBEhkKDHN0b3BfY2hhbm5lbBgDIAEo",
            "BUgCiAEBEj8KCnN0b3Bfc2xvcGUYBCABKA4yJi5waG90b25zY29yZS5kYXEu",
            "TElOVGFnVjFTZXJ2aWNlLlNsb3BlSAOIAQESFgoJd2luZG93X3BzGAUgASgN",
            "SASIAQESTQoPY29ycmVsYXRvcl90eXBlGAYgASgOMi8ucGhvdG9uc2NvcmUu",
            "ZGFxLkxJTlRhZ1YxU2VydmljZS5Db3JyZWxhdG9yVHlwZUgFiAEBEj8KCGJp",
            "bl9zaXplGAcgASgOMigucGhvdG9uc2NvcmUuZGFxLkxJTlRhZ1YxU2Vydmlj",
            "ZS5CaW5TaXplSAaIAQESGwoOaXNfY29ycmVsYXRpbmcYCCABKAhIB4gBAUIQ",
            "Cg5fc3RhcnRfY2hhbm5lbEIOCgxfc3RhcnRfc2xvcGVCDwoNX3N0b3BfY2hh",
            "bm5lbEINCgtfc3RvcF9zbG9wZUIMCgpfd2luZG93X3BzQhIKEF9jb3JyZWxh",
            "dG9yX3R5cGVCCwoJX2Jpbl9zaXplQhEKD19pc19jb3JyZWxhdGluZyIYChZD",
            "b3JyZWxhdG9yQ2xlYXJSZXF1ZXN0IhwKGkNvcnJlbGF0b3JIaXN0b2dyYW1S",
            "ZXF1ZXN0IjYKE0NvcnJlbGF0b3JIaXN0b2dyYW0SEQoJdGltZV9iaW5zGAEg",
            "AygBEgwKBGJpbnMYAiADKA0iGQoXRmlsZVdyaXRlclN0YXR1c1JlcXVlc3Qi",
            "igEKEEZpbGVXcml0ZXJTdGF0dXMSSwoRZmlsZV93cml0ZXJfc3RhdGUYASAB",
            "KA4yMC5waG90b25zY29yZS5kYXEuTElOVGFnVjFTZXJ2aWNlLkZpbGVXcml0",
            "ZXJTdGF0ZRITCgtzYXZpbmdfcGF0aBgCIAEoCRIUCgxjaHVua19udW1iZXIY",
            "AyABKA0iKwoURmlsZVdyaXRlclNhdmluZ1BhdGgSEwoLc2F2aW5nX3BhdGgY",
            "ASABKAkiIQofRmlsZVdyaXRlclJlY29yZGluZ1N0YXJ0UmVxdWVzdCIgCh5G",
            "aWxlV3JpdGVyUmVjb3JkaW5nU3RvcFJlcXVlc3QqNQoFU2xvcGUSEwoPVU5E",
            "RUZJTkVEX1NMT1BFEAASCgoGUklTSU5HEAESCwoHRkFMTElORxACKkoKDkNv",
            "cnJlbGF0b3JUeXBlEhIKDlVOREVGSU5FRF9UWVBFEAASDgoKU1RBUlRfU1RP",
            "UBABEhQKEE1VTFRJX1NUQVJUX1NUT1AQAip2CgdCaW5TaXplEhUKEVVOREVG",
            "SU5FRF9CSU5TSVpFEAASCgoGT05FX1BTEAESCwoHRklWRV9QUxACEgoKBlRF",
            "Tl9QUxADEhEKDVRXRU5UWUZJVkVfUFMQBBIMCghGSUZUWV9QUxAFEg4KCkhV",
            "TkRSRURfUFMQBio8Cg9GaWxlV3JpdGVyU3RhdGUSDwoLTk9fUEFUSF9TRVQQ",
            "ABIJCgVSRUFEWRABEg0KCVJFQ09SRElORxACMqUKCg1MaW5rZXJTZXJ2aWNl",
            "EmMKCEdldFN0YXRlEi0ucGhvdG9uc2NvcmUuZGFxLkxJTlRhZ1YxU2Vydmlj",
            "ZS5TdGF0ZVJlcXVlc3QaJi5waG90b25zY29yZS5wcm90by5kYXEubGludGFn",
            "X3YxLlN0YXRlIgASZQoLU2V0U2V0dGluZ3MSKS5waG90b25zY29yZS5wcm90",
            "by5kYXEubGludGFnX3YxLlNldHRpbmdzGikucGhvdG9uc2NvcmUucHJvdG8u",
            "ZGFxLmxpbnRhZ192MS5TZXR0aW5ncyIAEmAKElNldExpbnRhZ0lwQWRkcmVz",
            "cxItLnBob3RvbnNjb3JlLmRhcS5MSU5UYWdWMVNlcnZpY2UuU2V0SXBSZXF1",
            "ZXN0GhkucGhvdG9uc2NvcmUuYmFzZS5Ob3RoaW5nIgASigEKFUdldENvcnJl",
            "bGF0b3JTZXR0aW5ncxI6LnBob3RvbnNjb3JlLmRhcS5MSU5UYWdWMVNlcnZp",
            "Y2UuQ29ycmVsYXRvclNldHRpbmdzUmVxdWVzdBozLnBob3RvbnNjb3JlLmRh",
            "cS5MSU5UYWdWMVNlcnZpY2UuQ29ycmVsYXRvclNldHRpbmdzIgASaQoVU2V0",
            "Q29ycmVsYXRvclNldHRpbmdzEjMucGhvdG9uc2NvcmUuZGFxLkxJTlRhZ1Yx",
            "U2VydmljZS5Db3JyZWxhdG9yU2V0dGluZ3MaGS5waG90b25zY29yZS5iYXNl",
            "Lk5vdGhpbmciABJrChNTZW5kQ29ycmVsYXRvckNsZWFyEjcucGhvdG9uc2Nv",
            "cmUuZGFxLkxJTlRhZ1YxU2VydmljZS5Db3JyZWxhdG9yQ2xlYXJSZXF1ZXN0",
            "GhkucGhvdG9uc2NvcmUuYmFzZS5Ob3RoaW5nIgASjQEKFkdldENvcnJlbGF0",
            "b3JIaXN0b2dyYW0SOy5waG90b25zY29yZS5kYXEuTElOVGFnVjFTZXJ2aWNl",
            "LkNvcnJlbGF0b3JIaXN0b2dyYW1SZXF1ZXN0GjQucGhvdG9uc2NvcmUuZGFx",
            "LkxJTlRhZ1YxU2VydmljZS5Db3JyZWxhdG9ySGlzdG9ncmFtIgAShAEKE0dl",
            "dEZpbGVXcml0ZXJTdGF0dXMSOC5waG90b25zY29yZS5kYXEuTElOVGFnVjFT",
            "ZXJ2aWNlLkZpbGVXcml0ZXJTdGF0dXNSZXF1ZXN0GjEucGhvdG9uc2NvcmUu",
            "ZGFxLkxJTlRhZ1YxU2VydmljZS5GaWxlV3JpdGVyU3RhdHVzIgAScAoaU2V0",
            "RmlsZVdyaXRlclJlY29yZGluZ3BhdGgSNS5waG90b25zY29yZS5kYXEuTElO",
            "VGFnVjFTZXJ2aWNlLkZpbGVXcml0ZXJTYXZpbmdQYXRoGhkucGhvdG9uc2Nv",
            "cmUuYmFzZS5Ob3RoaW5nIgASfAobU2V0RmlsZVdyaXRlclJlY29yZGluZ1N0",
            "YXJ0EkAucGhvdG9uc2NvcmUuZGFxLkxJTlRhZ1YxU2VydmljZS5GaWxlV3Jp",
            "dGVyUmVjb3JkaW5nU3RhcnRSZXF1ZXN0GhkucGhvdG9uc2NvcmUuYmFzZS5O",
            "b3RoaW5nIgASegoaU2V0RmlsZVdyaXRlclJlY29yZGluZ1N0b3ASPy5waG90",
            "b25zY29yZS5kYXEuTElOVGFnVjFTZXJ2aWNlLkZpbGVXcml0ZXJSZWNvcmRp",
            "bmdTdG9wUmVxdWVzdBoZLnBob3RvbnNjb3JlLmJhc2UuTm90aGluZyIAQiiq",
            "AiVQaG90b25zY29yZS5Qcm90by5EQVEuTElOVGFnVjFTZXJ2aWNlYgZwcm90",
            "bzM="));
      // The dependency array must list the imported files in the order the decoded data records
      // them. The four enums and the twelve message infos are matched by position to the
      // declarations in that data. Each property-name array is matched by position to that
      // message's fields. CorrelatorSettings repeats its eight names as oneof names, which is how
      // protobuf tracks presence for optional fields, so each setting can be left unset and still
      // be told apart from zero. Messages given null names have no fields.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Dravario.Proto.DAQ.LINTagV1.LintagV1Reflection.Descriptor, global::Dravario.Proto.Base.BaseReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Dravario.Proto.DAQ.LINTagV1Service.Slope), typeof(global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorType), typeof(global::Dravario.Proto.DAQ.LINTagV1Service.BinSize), typeof(global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterState), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.StateRequest), global::Dravario.Proto.DAQ.LINTagV1Service.StateRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.SetIpRequest), global::Dravario.Proto.DAQ.LINTagV1Service.SetIpRequest.Parser, new[]{ "IpAddress" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorSettingsRequest), global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorSettingsRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorSettings), global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorSettings.Parser, new[]{ "StartChannel", "StartSlope", "StopChannel", "StopSlope", "WindowPs", "CorrelatorType", "BinSize", "IsCorrelating" }, new[]{ "StartChannel", "StartSlope", "StopChannel", "StopSlope", "WindowPs", "CorrelatorType", "BinSize", "IsCorrelating" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorClearRequest), global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorClearRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorHistogramRequest), global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorHistogramRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorHistogram), global::Dravario.Proto.DAQ.LINTagV1Service.CorrelatorHistogram.Parser, new[]{ "TimeBins", "Bins" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterStatusRequest), global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterStatusRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterStatus), global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterStatus.Parser, new[]{ "FileWriterState", "SavingPath", "ChunkNumber" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterSavingPath), global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterSavingPath.Parser, new[]{ "SavingPath" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterRecordingStartRequest), global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterRecordingStartRequest.Parser, null, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterRecordingStopRequest), global::Dravario.Proto.DAQ.LINTagV1Service.FileWriterRecordingStopRequest.Parser, null, null, null, null, null)
          }));
    }
    #endregion
  }

} // namespace Dravario.Proto.DAQ.LINTagV1Service

#endregion Designer generated code
