/*
 * Builds the protobuf file descriptor that declares the TdcClockConfig enum and exposes it through
 * Descriptor, so reflection can find the enum's values. It imports no other descriptor and
 * registers no message types.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace Dravario.Proto.DAQ {

  /// <summary>Holder for reflection information generated from dravario/proto/tdc_clock.proto</summary>
  public static class TdcClockReflection {

    #region Descriptor
    /// <summary>File descriptor for dravario/proto/tdc_clock.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first read of Descriptor, so the getter never returns
    /// an unset field unless this constructor throws.
    /// </summary>
    static TdcClockReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Ch5kcmF2YXJpby9wcm90by90ZGNfY2xvY2sucHJvdG8SEmRyYXZhcmlvLnBy",
            "b3RvLmRhcSpKCg5UZGNDbG9ja0NvbmZpZxIMCghVREVGSU5FRBAAEhQKEElO",
            "VF8yNU1IWl8xOTAwUFMQChIUChBFWFRfMTBNSFpfMTkwMFBTEBRCFaoCEkRy",
            "YXZhcmlvLlByb3RvLkRBUWIGcHJvdG8z"));
      // The empty array means no imports, and the single enum type is matched by position to the
      // enum declared in the decoded data.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Dravario.Proto.DAQ.TdcClockConfig), }, null, null));
    }
    #endregion

  }
}
#endregion Designer generated code
