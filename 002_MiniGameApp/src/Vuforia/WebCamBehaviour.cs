namespace Vuforia
{
    /// <summary>
    /// A custom handler that derives from WebCamAbstractBehaviour
    /// </summary>
    public class WebCamBehaviour : WebCamAbstractBehaviour {}
}
