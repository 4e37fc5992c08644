using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  /// <summary>
  /// The status moves roughly from Empty through processing to Ready. Failed can occur along the
  /// way, and InvalidValue 0 covers values this code does not know.
  /// </summary>
  [ComVisibleAttribute(false)]
  public enum BuildingStatusEnum
  {
    /// <summary>
    /// Is unknown or not supported by this version
    /// </summary>
    InvalidValue = 0,

    /// <summary>
    /// No building models uploaded.
    /// </summary>
    Empty = 1,

    /// <summary>
    /// Model uploaded and building/file models are being processed to thumbnail
    /// </summary>
    ProcessingModels = 2,


    /// <summary>
    ///  Model uploaded and building/file streams are being processed to build 3D model and thumbnails if not already there.
    /// </summary>
    ProcessingPreview = 3,

    /// <summary>
    /// File uploaded and awaiting Calbedex user to accept the upload into the actual project building.
    /// User has option to.
    /// </summary>
    AwaitingAcceptance = 4,

    /// <summary>
    /// The building is Preview Ready and now processing full 3D and document models (slow)
    /// </summary>
    ProcessingFull = 5,

    /// <summary>
    /// A problem occured when processing one building base models
    /// </summary>
    Failed = 6,

    /// <summary>
    /// Is ready and all building base models are processed and ready for viewing, running clashes etc.
    /// </summary>
    Ready = 7 // ie everthing is ready - ie full an previews are ready
  }
}
