/*
 * Plain data record for XmlSerializer: each public field binds to the XML element named in its
 * attribute.
 */
using System;
using System.Xml.Serialization;
using RalveBex;
namespace RalveBex.Game.Puzzle.Levels
{
    [Serializable()]
    public class RawTutorial
    {
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public RawTutorial()
        {
        }
        [XmlElement("pack")]
        public int pack;
        [XmlElement("triggerType")]
        public string triggerType;
        [XmlElement("triggerId")]
        public string triggerId;

        [XmlElement("tutorialId")]
        public int tutorialId;
        [XmlElement("tutorialType")]
        public string tutorialType;
        [XmlElement("tutorialPages")]
        public int tutorialPages;
        [XmlElement("tutorialData")]
        public string tutorialData;
    }
}
