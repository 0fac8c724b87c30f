namespace Vuforia
{
    /// <summary>
    /// A custom handler that derives from VuMarkAbstractBehaviour.
    /// </summary>
    public class VuMarkBehaviour : VuMarkAbstractBehaviour
    {}
}
