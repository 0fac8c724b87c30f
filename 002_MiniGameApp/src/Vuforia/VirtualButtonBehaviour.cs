namespace Vuforia
{
    /// <summary>
    /// A custom handler that derives from VirtualButtonAbstractBehaviour
    /// </summary>
    public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
    {}
}
