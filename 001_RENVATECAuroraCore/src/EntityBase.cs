/*
 * Base for entities that notify bound views: setting IsSelected raises PropertyChanged, and two
 * Clone methods copy objects, a shallow copy of this instance or a deep copy of a given T made
 * through an XML round trip.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace RENVATEC.Aurora.Core
{
    public class EntityBase<T>: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public T Clone ()
        {
            // This is a shallow copy, so reference-type fields stay shared with the original; the
            // cast succeeds only when this object is a T.
            return (T)this.MemberwiseClone();
        }
        public T Clone(T t)
        {
            // This does not use this instance: a null argument yields default(T), otherwise only
            // what XmlSerializer handles is copied.
            T res = default(T);
            if (t != null)
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                MemoryStream ms = new MemoryStream();
                xml.Serialize(ms, t);
                // Rewinds so deserialization reads the bytes just written.
                ms.Seek(0, SeekOrigin.Begin);
                res = (T)xml.Deserialize(ms);
            }

            return res;
        }
        private bool _IsSelected = false;
        public bool IsSelected { get {
                return this._IsSelected;
            }

            set
            {
                this._IsSelected = value;
                RaisePropertyChangedEvent("IsSelected");
            }
        }
        public virtual void RaisePropertyChangedEvent(string propertyName)
        {

            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
