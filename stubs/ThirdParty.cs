// Stand-ins for third-party components that the scenes hold: Standard Assets' TiltInput and the
// bl_MiniMap component, fields only; DG.Tweening (DOTween) is only named by a using.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class TiltInput : MonoBehaviour { }
}

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
}

namespace DG.Tweening
{
    // A namespace needs a type to exist for a using.
    class Unused { }
}
