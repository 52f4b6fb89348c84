using System;
using System.Xml.Serialization;
using RalveBex.Game.Puzzle.Levels;

namespace PenguinPanic {
    // Used by the Serializer to create PenguinPartyTutorialCollection objects from 
    // XML data.
    [Serializable]
    public class PenguinPartyTutorialCollection {
		/// <summary>
		/// These element names must match RawTutorials and RawTutorial in the tutorial XML.
		/// </summary>
		[XmlArray("RawTutorials")]
		[XmlArrayItem("RawTutorial", typeof(RawTutorial))]
        public RawTutorial[] Tutorial;
    }
}
