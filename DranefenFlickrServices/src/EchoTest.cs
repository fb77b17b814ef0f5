using System;
using System.Xml;

namespace Dranefen.FlickrServices
{
    /// <summary>
    ///     Structure used for Echo-Requests.
    /// </summary>
    public sealed class EchoTest
    {
        /// <summary>
        ///     Array of Parameters.
        /// </summary>
        public EchoParameter[] Parameters;

        /// <summary>
        /// Parses a node array returned from a successfull echo call and returns an EchoTest object.
        /// </summary>
        /// <param name="nodes"></param>
        /// <returns></returns>
        public static EchoTest ParseFromXml( System.Xml.XmlElement[] nodes )
        {
            // A null input gives null, but an empty array gives an EchoTest with zero parameters.
            if ( nodes == null )
                return null;

            EchoTest o = new EchoTest();

            // Each element becomes one parameter, with the element name as the parameter name and
            // its inner text as the value. Elements with the same name stay as separate entries.
            EchoParameter[] parameters = new EchoParameter[ nodes.Length ];
            for ( int i = 0; i < nodes.Length; i++ )
                parameters[ i ] = new EchoParameter( nodes[ i ].Name, nodes[ i ].InnerText );
            o.Parameters = parameters;

            return o;
        }
    }
}
