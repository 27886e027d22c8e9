// Stand-ins for namespaces that the scripts only name in a using: UnityEngine.UI and Spine.Unity.
namespace UnityEngine.UI { }
namespace Spine.Unity { }
