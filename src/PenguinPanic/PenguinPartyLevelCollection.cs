using System;
using System.Xml;
using System.Xml.Serialization;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Levels;

namespace PenguinPanic {
    // Used by the Serializer to create PenguinPartyLevelCollection objects from 
    // XML data.
    [Serializable]
    public class PenguinPartyLevelCollection {

		[XmlElement("themeId")]
        public Int32 themeId;

        /// <summary>
        /// XmlElement on an array means each RawSets element sits directly in the parent, with no
        /// wrapper element.
        /// </summary>
        [XmlElement("RawSets")]
        public RawSet[] Set;

        /// <summary>
        /// Levels are read as RawLevel items inside one RawLevels wrapper element.
        /// </summary>
        [XmlArray("RawLevels")]
		[XmlArrayItem("RawLevel", typeof(RawLevel))]		
        public RawLevel[] RawLevel;
    }
}
