/*
 * XML-serialisable record with a set id and its level and pickup unlock values, read under the
 * element names given.
 */
using System;
using System.Xml.Serialization;
using Sce.PlayStation.Core;

using RalveBex.Game.DataModel;
using RalveBex.Framework;

/*
    Raw set elements
*/

namespace RalveBex.Game.Puzzle.Levels
{
    [Serializable]
    public class RawSet
    {
        [XmlElement("setId")]
        public int setId;
        
        [XmlElement("levelUnlock")]
        public int levelUnlock;
        
        [XmlElement("pickupUnlock")]
        public int pickupUnlock;
    }
}
