// Stand-in for the Unity engine: Font.
namespace UnityEngine
{
    /// <summary>
    /// A font asset. There is no glyph rasteriser here: text is measured with a fixed advance per character of
    /// half the font size (a monospace measure), so Text.preferredWidth grows and shrinks with the string.
    /// </summary>
    public sealed class Font : Object
    {
        /// <summary>The advance of one character, as a fraction of the font size.</summary>
        internal float characterAdvance = 0.5f;

        public Font(string name)
        {
            this.name = name;
        }
    }
}
