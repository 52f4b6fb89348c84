/*
 * XmlSerializer target for one extra entry in Extras.xml, each field read from a child element;
 * DmExtra copies these into RealExtra.
 */
using System;
using System.Xml.Serialization;

namespace RalveBex.Game.Puzzle.Levels {
    [Serializable]
    public class RawExtra {
		[XmlElement("psmId")]
        public string psmId;

		[XmlElement("extraId")]
        public string extraId;

		[XmlElement("internalId")]
        public int internalId;

		[XmlElement("extraType")]
        public string extraType;

		[XmlElement("extraData")]
        public string extraData;

		[XmlElement("defaultStatus")]
        public int defaultStatus;
    }
}
