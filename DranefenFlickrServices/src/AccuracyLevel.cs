/*
 * Maps the accuracy digits of a Flickr reply to enum members: XmlSerializer matches each member's
 * XmlEnum text, so a reply value "11" reads as City, and text outside "1" to "16" fails
 * deserialization.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Recorded accuracy of a photo's location, as the number 1 (world) to 16 (street) that the
    /// reply carries.
    /// </summary>
    [Serializable]
    public enum AccuracyLevel
    {
        /// <summary>
        /// Each XmlEnum text equals its member's number, so a cast from the integer and a read from
        /// XML give the same member.
        /// </summary>
        [XmlEnum("1")]
        World = 1,
        [XmlEnum("2")]
        Level2 = 2,
        [XmlEnum("3")]
        Country = 3,
        [XmlEnum("4")]
        Level4 = 4,
        [XmlEnum("5")]
        Level5 = 5,
        [XmlEnum("6")]
        Region = 6,
        [XmlEnum("7")]
        Level7 = 7,
        [XmlEnum("8")]
        Level8 = 8,
        [XmlEnum("9")]
        Level9 = 9,
        [XmlEnum("10")]
        Level10 = 10,
        [XmlEnum("11")]
        City = 11,
        [XmlEnum("12")]
        Level12 = 12,
        [XmlEnum("13")]
        Level13 = 13,
        [XmlEnum("14")]
        Level14 = 14,
        [XmlEnum("15")]
        Level15 = 15,
        [XmlEnum("16")]
        Street = 16
    }
}
