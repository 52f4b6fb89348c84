using System;
using System.Xml.Serialization;
using RalveBex.Game.Puzzle;
using RalveBex.Game.Puzzle.Levels;

namespace PenguinPanic {
    // Used by the Serializer to create RawExtraCollection objects from 
    // XML data.
    [Serializable]
    public class RawExtraCollection {
		/// <summary>
		/// Extras are read as RawExtra items inside one RawExtras wrapper element.
		/// </summary>
		[XmlArray("RawExtras")]	
		[XmlArrayItem("RawExtra", typeof(RawExtra))]	
        public RawExtra[] RawExtra;
    }
}
