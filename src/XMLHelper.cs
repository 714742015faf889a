/*
 * Keeps settings in an XML document that is either loaded from a file (Setting.xml in the
 * application base directory by default) or passed in, and stores each value as the text of a key
 * element inside a group element under the root. The constructors set the document, Root and the
 * namespace manager, get_Data and set_Data find nodes by XPath through that manager, and Save
 * writes the document back to File. When the file is missing, nothing is loaded and CreateFile
 * must run before any value can be written.
 */
using System;
using System.Text;

namespace priteVex
{
    public class XMLHelper
    {
        /// <summary>
        /// Maps the prefix "x" to the namespace of created files, so queries such as "x:userdata"
        /// match elements in that namespace, which unprefixed XPath names do not.
        /// </summary>
        System.Xml.XmlNamespaceManager nsmgr;
        public string File = "";
        public System.Xml.XmlElement Root;
        bool _autoflush = true;

        private System.Xml.XmlDocument vDocu = null;
        public System.Xml.XmlDocument Docu
        {
            get { return vDocu; }
        }


        /// <summary>
        /// Root comes from the given document, and File points to temp.xml, which is used only by
        /// Save.
        /// </summary>
        public XMLHelper(System.Xml.XmlDocument docu)
        {
            vDocu = docu;
            File = AppDomain.CurrentDomain.BaseDirectory + "temp.xml";
            nsmgr = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            nsmgr.AddNamespace("x", "http://zenvimex.com");
            Root = vDocu.DocumentElement;
            Autoflush = false;
        }

        public XMLHelper() : this(AppDomain.CurrentDomain.BaseDirectory + "Setting.xml") { }
      
        /// <summary>
        /// A missing file leaves the document, Root and manager null and keeps Autoflush true.
        /// Unparsable text leaves the document and Root null.
        /// </summary>
        public XMLHelper(string Filename)
        {
            File = Filename;
            if (Exist())
            {
                string text = System.IO.File.ReadAllText(Filename, Encoding.UTF8);
                vDocu = new System.Xml.XmlDocument();

                nsmgr = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
                nsmgr.AddNamespace("x", "http://zenvimex.com");

                try
                {
                    vDocu.LoadXml(text);
                    Root = vDocu.DocumentElement;
                }
                catch
                {
                    vDocu = null;
                    Root = null;
                }
                Autoflush = false;
            }
        }

        /// <summary>
        /// Returns true once a document is in memory, even if the file is gone. Otherwise it only
        /// checks the path.
        /// </summary>
        public bool Exist()
        {
            if (vDocu != null) return true;
            return System.IO.File.Exists(File);
        }

        /// <summary>
        /// Replaces any existing file with an empty namespaced root, then loads that file so that
        /// Root and the manager are set.
        /// </summary>
        public void CreateFile()
        {
            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            xml.AppendLine("<?xml version='1.0' encoding='UTF-8'?>");
            xml.AppendLine("<zenvimex xmlns='http://zenvimex.com'> ");
            xml.AppendLine("</zenvimex>");

            if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
            System.IO.File.WriteAllText(File, xml.ToString().Replace('\'', '\"'), System.Text.Encoding.UTF8);

            vDocu = new System.Xml.XmlDocument();
            vDocu.Load(File);

            nsmgr = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            nsmgr.AddNamespace("x", "http://zenvimex.com");
            Root = vDocu.DocumentElement;
        }

        public System.Xml.XmlNamespaceManager Get_NameSpace() { return nsmgr; }
        public System.Xml.XmlNamespaceManager NS() { return nsmgr; }
        public System.Xml.XmlElement CreateElement(string name)
        {
            // The element gets the manager's default namespace, and no code here declares one.
            return Docu.CreateElement(name, NS().DefaultNamespace);
        }

        public System.Xml.XmlNode GetNode(string appkey)
        {
            if (Docu == null) return null;
            return Root.SelectSingleNode(appkey, nsmgr);
        }

        public System.Xml.XmlNodeList GetNodes(string appkey)
        {
            if (Docu == null) return null;
            return Root.SelectNodes(appkey, nsmgr);
        }

        public bool Autoflush
        {
            get { return _autoflush; }
            set
            {
                _autoflush = value;
            }
        }


        public string get_Data(string subkey) { return get_Data("userdata", subkey, ""); }
        public string get_Data(string appkey, string subkey, string defaltvalue = "")
        {

            if (Root == null) return defaltvalue;
            if (!Exist()) return defaltvalue;

            var group = Root.SelectSingleNode(appkey, nsmgr);
            if (group == null) return defaltvalue;

            var nd = group.SelectSingleNode(subkey, nsmgr);
            // Drops any prefix for a second lookup without the manager. For example, "x:color"
            // becomes "color", and "color" stays whole because IndexOf returns -1 and Substring(0)
            // keeps every character.
            var unprefixed = group.SelectSingleNode(subkey.Substring(subkey.IndexOf(':') + 1));

            if (nd == null && unprefixed == null) return defaltvalue;

            // When both lookups match, the namespaced node wins.
            if (nd != null)
            {
                return nd.InnerText;
            }
            else
            {
                return unprefixed.InnerText;
            }
        }
        public bool set_Data(string subkey, string value) { return set_Data("userdata", subkey, value); }
        public bool set_Data(string appkey, string subkey, string value)
        {
            if (!Exist()) return false;
            if (Root == null) return false;

            var group = Root.SelectSingleNode(appkey, nsmgr);
            if (group == null)
            {

                // A missing group or key is created from its name alone, with no namespace URI.
                group = Docu.CreateElement(appkey);
                Root.AppendChild(group);
            }

            var nd = group.SelectSingleNode(subkey, nsmgr);
            if (nd == null)
            {
                nd = Docu.CreateElement(subkey);
                nd.InnerText = value;
                group.AppendChild(nd);
            }
            else
            {
                nd.InnerText = value;
            }

            // Saves at once only when Autoflush is on. Otherwise changes stay in memory until Save
            // is called.
            if (Autoflush) Save();
            return true;
        }

        /// <summary>
        /// One key of the group "userdata", read with get_Data and written with set_Data.
        /// </summary>
        public string this[string subkey]
        {
            get { return get_Data(subkey); }
            set { set_Data(subkey, value); }
        }

        public bool Save()
        {
            // A document wrapped through the first constructor is written to temp.xml, not to any
            // file it came from.
            if (Docu == null) return false; 

            Docu.Save(File);
            return true;
        }
    }
}
