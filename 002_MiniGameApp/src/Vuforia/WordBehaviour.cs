using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that derives from WordAbstractBehaviour
    /// </summary>
    public class WordBehaviour : WordAbstractBehaviour {}
}
