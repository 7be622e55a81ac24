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
            "CiZkcmF2YXJpby9wcm90by9saW50YWdfdjFfc2VydmljZS5wcm90bxIcZHJh",
            "dmFyaW8uZGFxLkxJTlRhZ1YxU2VydmljZRoeZHJhdmFyaW8vcHJvdG8vbGlu",
            "dGFnX3YxLnByb3RvGhlkcmF2YXJpby9wcm90by9iYXNlLnByb3RvIg4KDFN0",
            "YXRlUmVxdWVzdCIiCgxTZXRJcFJlcXVlc3QSEgoKaXBfYWRkcmVzcxgBIAEo",
            "CSIbChlDb3JyZWxhdG9yU2V0dGluZ3NSZXF1ZXN0IosEChJDb3JyZWxhdG9y",
            "U2V0dGluZ3MSGgoNc3RhcnRfY2hhbm5lbBgBIAEoBUgAiAEBEj0KC3N0YXJ0",
            "X3Nsb3BlGAIgASgOMiMuZHJhdmFyaW8uZGFxLkxJTlRhZ1YxU2VydmljZS5T",
            "bG9wZUgBiAEBEhkKDHN0b3BfY2hhbm5lbBgDIAEoBUgCiAEBEjwKCnN0b3Bf",
            "c2xvcGUYBCABKA4yIy5kcmF2YXJpby5kYXEuTElOVGFnVjFTZXJ2aWNlLlNs",
            "b3BlSAOIAQESFgoJd2luZG93X3BzGAUgASgNSASIAQESSgoPY29ycmVsYXRv",
            "cl90eXBlGAYgASgOMiwuZHJhdmFyaW8uZGFxLkxJTlRhZ1YxU2VydmljZS5D",
            "b3JyZWxhdG9yVHlwZUgFiAEBEjwKCGJpbl9zaXplGAcgASgOMiUuZHJhdmFy",
            "aW8uZGFxLkxJTlRhZ1YxU2VydmljZS5CaW5TaXplSAaIAQESGwoOaXNfY29y",
            "cmVsYXRpbmcYCCABKAhIB4gBAUIQCg5fc3RhcnRfY2hhbm5lbEIOCgxfc3Rh",
            "cnRfc2xvcGVCDwoNX3N0b3BfY2hhbm5lbEINCgtfc3RvcF9zbG9wZUIMCgpf",
            "d2luZG93X3BzQhIKEF9jb3JyZWxhdG9yX3R5cGVCCwoJX2Jpbl9zaXplQhEK",
            "D19pc19jb3JyZWxhdGluZyIYChZDb3JyZWxhdG9yQ2xlYXJSZXF1ZXN0IhwK",
            "GkNvcnJlbGF0b3JIaXN0b2dyYW1SZXF1ZXN0IjYKE0NvcnJlbGF0b3JIaXN0",
            "b2dyYW0SEQoJdGltZV9iaW5zGAEgAygBEgwKBGJpbnMYAiADKA0iGQoXRmls",
            "ZVdyaXRlclN0YXR1c1JlcXVlc3QihwEKEEZpbGVXcml0ZXJTdGF0dXMSSAoR",
            "ZmlsZV93cml0ZXJfc3RhdGUYASABKA4yLS5kcmF2YXJpby5kYXEuTElOVGFn",
            "VjFTZXJ2aWNlLkZpbGVXcml0ZXJTdGF0ZRITCgtzYXZpbmdfcGF0aBgCIAEo",
            "CRIUCgxjaHVua19udW1iZXIYAyABKA0iKwoURmlsZVdyaXRlclNhdmluZ1Bh",
            "dGgSEwoLc2F2aW5nX3BhdGgYASABKAkiIQofRmlsZVdyaXRlclJlY29yZGlu",
            "Z1N0YXJ0UmVxdWVzdCIgCh5GaWxlV3JpdGVyUmVjb3JkaW5nU3RvcFJlcXVl",
            "c3QqNQoFU2xvcGUSEwoPVU5ERUZJTkVEX1NMT1BFEAASCgoGUklTSU5HEAES",
            "CwoHRkFMTElORxACKlwKDkNvcnJlbGF0b3JUeXBlEhIKDlVOREVGSU5FRF9U",
            "WVBFEAASFAoQU1RBUlRfU1RPUF9NRVJHRRABEiAKHE1VTFRJX1NUQVJUX01V",
            "TFRJX1NUT1BfTUVSR0UQAiphCgdCaW5TaXplEhUKEVVOREVGSU5FRF9CSU5T",
            "SVpFEAASCAoEUFNfMRABEggKBFBTXzUQAhIJCgVQU18xMBADEgkKBVBTXzI1",
            "EAQSCQoFUFNfNTAQBRIKCgZQU18xMDAQBio8Cg9GaWxlV3JpdGVyU3RhdGUS",
            "DwoLTk9fUEFUSF9TRVQQABIJCgVSRUFEWRABEg0KCVJFQ09SRElORxACMuIJ",
            "Cg1MaW5rZXJTZXJ2aWNlEl0KCEdldFN0YXRlEiouZHJhdmFyaW8uZGFxLkxJ",
            "TlRhZ1YxU2VydmljZS5TdGF0ZVJlcXVlc3QaIy5kcmF2YXJpby5wcm90by5k",
            "YXEubGludGFnX3YxLlN0YXRlIgASXwoLU2V0U2V0dGluZ3MSJi5kcmF2YXJp",
            "by5wcm90by5kYXEubGludGFnX3YxLlNldHRpbmdzGiYuZHJhdmFyaW8ucHJv",
            "dG8uZGFxLmxpbnRhZ192MS5TZXR0aW5ncyIAEloKElNldExpbnRhZ0lwQWRk",
            "cmVzcxIqLmRyYXZhcmlvLmRhcS5MSU5UYWdWMVNlcnZpY2UuU2V0SXBSZXF1",
            "ZXN0GhYuZHJhdmFyaW8uYmFzZS5Ob3RoaW5nIgAShAEKFUdldENvcnJlbGF0",
            "b3JTZXR0aW5ncxI3LmRyYXZhcmlvLmRhcS5MSU5UYWdWMVNlcnZpY2UuQ29y",
            "cmVsYXRvclNldHRpbmdzUmVxdWVzdBowLmRyYXZhcmlvLmRhcS5MSU5UYWdW",
            "MVNlcnZpY2UuQ29ycmVsYXRvclNldHRpbmdzIgASYwoVU2V0Q29ycmVsYXRv",
            "clNldHRpbmdzEjAuZHJhdmFyaW8uZGFxLkxJTlRhZ1YxU2VydmljZS5Db3Jy",
            "ZWxhdG9yU2V0dGluZ3MaFi5kcmF2YXJpby5iYXNlLk5vdGhpbmciABJlChNT",
            "ZW5kQ29ycmVsYXRvckNsZWFyEjQuZHJhdmFyaW8uZGFxLkxJTlRhZ1YxU2Vy",
            "dmljZS5Db3JyZWxhdG9yQ2xlYXJSZXF1ZXN0GhYuZHJhdmFyaW8uYmFzZS5O",
            "b3RoaW5nIgAShwEKFkdldENvcnJlbGF0b3JIaXN0b2dyYW0SOC5kcmF2YXJp",
            "by5kYXEuTElOVGFnVjFTZXJ2aWNlLkNvcnJlbGF0b3JIaXN0b2dyYW1SZXF1",
            "ZXN0GjEuZHJhdmFyaW8uZGFxLkxJTlRhZ1YxU2VydmljZS5Db3JyZWxhdG9y",
            "SGlzdG9ncmFtIgASfgoTR2V0RmlsZVdyaXRlclN0YXR1cxI1LmRyYXZhcmlv",
            "LmRhcS5MSU5UYWdWMVNlcnZpY2UuRmlsZVdyaXRlclN0YXR1c1JlcXVlc3Qa",
            "Li5kcmF2YXJpby5kYXEuTElOVGFnVjFTZXJ2aWNlLkZpbGVXcml0ZXJTdGF0",
            "dXMiABJqChpTZXRGaWxlV3JpdGVyUmVjb3JkaW5ncGF0aBIyLmRyYXZhcmlv",
            "LmRhcS5MSU5UYWdWMVNlcnZpY2UuRmlsZVdyaXRlclNhdmluZ1BhdGgaFi5k",
            "cmF2YXJpby5iYXNlLk5vdGhpbmciABJ2ChtTZXRGaWxlV3JpdGVyUmVjb3Jk",
            "aW5nU3RhcnQSPS5kcmF2YXJpby5kYXEuTElOVGFnVjFTZXJ2aWNlLkZpbGVX",
            "cml0ZXJSZWNvcmRpbmdTdGFydFJlcXVlc3QaFi5kcmF2YXJpby5iYXNlLk5v",
            "dGhpbmciABJ0ChpTZXRGaWxlV3JpdGVyUmVjb3JkaW5nU3RvcBI8LmRyYXZh",
            "cmlvLmRhcS5MSU5UYWdWMVNlcnZpY2UuRmlsZVdyaXRlclJlY29yZGluZ1N0",
            "b3BSZXF1ZXN0GhYuZHJhdmFyaW8uYmFzZS5Ob3RoaW5nIgBCJaoCIkRyYXZh",
            "cmlvLlByb3RvLkRBUS5MSU5UYWdWMVNlcnZpY2ViBnByb3RvMw=="));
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
