/*
 * Reads a texture reference from XML and resolves its value, used as a name, to a texture through
 * TextureCache; load failures are rethrown wrapped with the XML that caused them.
 */
using System;
using System.Xml;
using Yuyuko.Drawables;

namespace Yuyuko.Script
{
    public class TextureScript : ScriptElement
    {
        public static TextureScript Load(XmlNode source)
        {
            try
            {
                TextureScript script = new TextureScript();
                script.LoadScriptElement(source);

                return script;
            }
            catch (Exception ex)
            {
                if (source != null)
                {
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error loading TextureScript");
                }
                else
                {
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
                }
            }
        }

        public string TextureName
        {
            get
            {
                return Value.GetString();
            }
        }

        public Texture GetTexture()
        {
            // The name is looked up again on every call, so the script holds no texture of its
            // own.
            return TextureCache.GetTexture(Value.GetString());
        }


    }
}
