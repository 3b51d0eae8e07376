/*
 * An observable list of real-time capture entries that can write itself to XML and read itself
 * back. WriteXml wraps the entries in a RealTimeCaptureCollection element, with one Item element
 * each whose content the entry writes itself. ReadXml expects the reader on that wrapper and
 * appends an entry for each Item it meets until the wrapper's end tag. Copy, ForEach and FindAll
 * add List-style helpers on top of the ObservableCollection base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime {
    [Serializable]
    public class RealTimeCaptureCollection : System.Collections.ObjectModel.ObservableCollection<RealTimeCaptureCompositeData>, IXmlTextSerializable {

        const string TAGNAME_COLLECTION = "RealTimeCaptureCollection";
        const string TAGNAME_ITEM = "Item";

        public RealTimeCaptureCollection() { }

        public RealTimeCaptureCollection( List<RealTimeCaptureCompositeData> list )
            : base( list ) {

        }

        public RealTimeCaptureCollection Copy() {

            // Builds a new collection with the same items in the same order; the original is left
            // unchanged.
            RealTimeCaptureCollection copy = new RealTimeCaptureCollection();
            this.ForEach( item => copy.Add( item ) );
            return copy;
        }

        internal void ForEach( Action<RealTimeCaptureCompositeData> action ) {

            foreach( RealTimeCaptureCompositeData item in this ) {
                action( item );
            }
        }

        internal RealTimeCaptureCollection FindAll( Predicate<RealTimeCaptureCompositeData> pred ) {

            // Results keep the source order; no match gives an empty collection, never null.
            RealTimeCaptureCollection matches = new RealTimeCaptureCollection();

            foreach( RealTimeCaptureCompositeData item in this ) {
                if( pred( item ) ) {
                    matches.Add( item );
                }
            }
            return matches;

        }

        #region IXmlTextSerializable Members

        public void ReadXml( XmlReader reader ) {

            // The reader must sit on the RealTimeCaptureCollection start element. An empty element
            // is consumed and leaves the collection unchanged. Items read are appended to the
            // existing contents rather than replacing them.
            if( reader.Name != TAGNAME_COLLECTION ) {
                throw new SerializationException( "This object cannot be deserialized from the XML provided." );
            }

            if( reader.IsEmptyElement ) {
                reader.Read();
                return;
            }

            while( !reader.EOF ) {

                reader.Read();
                if( reader.Name == TAGNAME_COLLECTION && reader.NodeType == XmlNodeType.EndElement ) {
                    // Consuming the end tag leaves the reader on the node after the collection.
                    reader.Read();
                    return;
                }

                // Non-Item elements are stepped through node by node rather than skipped as a
                // whole subtree.
                if( reader.NodeType == XmlNodeType.Element ) {
                    ReadXmlElement( reader );
                }

            }
        }

        public void WriteXml( XmlWriter writer ) {

            writer.WriteStartElement( TAGNAME_COLLECTION );

            foreach( RealTimeCaptureCompositeData realTimeCaptureCompositeData in this ) {
                writer.WriteStartElement( TAGNAME_ITEM );
                realTimeCaptureCompositeData.WriteXml( writer );
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

        }

        #region Reader Helpers

        private bool ReadXmlElement( XmlReader reader ) {

            if( reader.Name == TAGNAME_ITEM ) {
                // Moves into the Item's content before handing the reader to the entry's
                // constructor; the next Read in ReadXml continues from wherever that constructor
                // leaves it.
                if( reader.Read() ) {
                    RealTimeCaptureCompositeData realTimeCaptureCompositeData = new RealTimeCaptureCompositeData( reader );
                    this.Add( realTimeCaptureCompositeData );
                    return true;
                }
            }

            return false;
        }

        #endregion

        #endregion
    }
}
