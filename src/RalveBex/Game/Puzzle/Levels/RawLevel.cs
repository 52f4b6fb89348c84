/*
 * Plain data holder for one puzzle level as read by XmlSerializer. It holds set and puzzle numbers
 * plus five string fields, each mapped to an XML element of the same name.
 */
using System;
using System.Xml.Serialization;

namespace RalveBex.Game.Puzzle.Levels
{
    [Serializable]
    public class RawLevel
    {
        [XmlElement("setNum")]
        public int setNum;
        [XmlElement("puzzleNum")]
        public int puzzleNum;
        [XmlElement("properties")]
        public string properties;
        [XmlElement("scenarios")]
        public string scenarios;
        [XmlElement("arrows")]
        public string arrows;
        [XmlElement("puzzleName")]
        public string puzzleName;
        [XmlElement("rawLevelString")]
        public string rawLevelString;
    }
}
