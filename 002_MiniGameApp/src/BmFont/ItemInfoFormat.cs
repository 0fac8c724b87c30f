/*
 * Maps the XML form of a bitmap font description onto plain classes and reads it from a string.
 * FontLoader.Load hands the whole text to XmlSerializer, which fills a FontFile from the root font
 * element. It takes the size from info, the list of page images, each glyph's rectangle in its
 * page image with its placement offsets, and the kerning pairs. Elements and attributes with no
 * matching property are skipped by the serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace BmFont
{
    [Serializable]
    [XmlRoot("font")]
    public class FontFile
    {
        [XmlElement("info")]
        public FontInfo     Info            { get; set; }
        [XmlElement("common")]
        public FontCommon   Common          { get; set; }

        /// <summary>
        /// A wrapper element pages holds one page child per entry; chars and kernings follow the
        /// same pattern.
        /// </summary>
        [XmlArray("pages")]
        [XmlArrayItem("page")]
        public List<FontPage>   Pages       { get; set; }

        [XmlArray("chars")]
        [XmlArrayItem("char")]
        public List<FontChar>   Chars       { get; set; }

        [XmlArray("kernings")]
        [XmlArrayItem("kerning")]
        public List<FontKerning>   Kernings { get; set; }
    }

    [Serializable]
    public class FontInfo
    {
        [XmlAttribute("size")]
        public int Size         { get; set; }
    }

    /// <summary>
    /// Has no properties, so every attribute of the common element is read and then discarded.
    /// </summary>
    [Serializable]
    public class FontCommon
    {
    }

    [Serializable]
    public class FontPage
    {
        [XmlAttribute("id")]
        public int      ID      { get; set; }
        [XmlAttribute("file")]
        public string   File    { get; set; }
    }

    [Serializable]
    public class FontChar
    {
        /// <summary>
        /// XmlSerializer reads a char from its numeric code, so id="65" gives 'A'. Kerning first
        /// and second are read the same way.
        /// </summary>
        [XmlAttribute("id")]
        public char ID      { get; set; }
        [XmlAttribute("x")]
        public int X        { get; set; }
        [XmlAttribute("y")]
        public int Y        { get; set; }
        [XmlAttribute("width")]
        public int Width    { get; set; }
        [XmlAttribute("height")]
        public int Height   { get; set; }
        [XmlAttribute("xoffset")]
        public int XOffset  { get; set; }
        [XmlAttribute("yoffset")]
        public int YOffset  { get; set; }
        [XmlAttribute("xadvance")]
        public int XAdvance { get; set; }
        [XmlAttribute("page")]
        public int Page     { get; set; }
        [XmlAttribute("chnl")]
        public int Channel  { get; set; }
    }

    [Serializable]
    public class FontKerning
    {
        [XmlAttribute("first")]
        public char First   { get; set; }
        [XmlAttribute("second")]
        public char Second  { get; set; }
        [XmlAttribute("amount")]
        public int Amount   { get; set; }
    }

    public class FontLoader
    {
        public static FontFile Load(string s)
        {
			XmlSerializer serializer = new XmlSerializer(typeof(FontFile));
			XmlReaderSettings settings = new XmlReaderSettings();
			// With no resolver, external DTDs or entities that the text refers to are not fetched
			// while parsing.
			settings.XmlResolver = null;

			using (TextReader textReader = new StringReader(s))
			using (XmlReader reader = XmlReader.Create(textReader, settings))
			{
				// Malformed XML makes Deserialize throw an InvalidOperationException instead of
				// returning.
				return serializer.Deserialize(reader) as FontFile;
			}
        }
    }
}
