using System;
using System.Xml;

namespace Yuyuko.Script
{
    /// <summary>This class wraps a script element to allow a bullet to be entirely scripted</summary>
    public class BulletScript : EntityScript
    {
        /// <summary>
        /// Defaults to a constant "0" when no damage node is scripted.
        /// </summary>
        protected IGenerator _damage;
        /// <value>Gets or sets the damage the bullet inflicts.</value>
        public float Damage
        {
            get { return this._damage.GetNumber(); }
            // The setter replaces any scripted expression with a fixed value, so later reads no
            // longer re-evaluate.
            set { _damage = new GeneratorBase(new SimpleGenerator(value.ToString())); }
        }


        /// <summary>Creates a new, empty, BulletScript object.</summary>
        public BulletScript () : base () { }

        /// <summary>Loads a BulletScript from the provided XmlNode</summary>
        /// <param name="source">The XmlNode to extract the BulletScript from</param>
        /// <returns>The loaded BulletScript</returns>
        public new static BulletScript Load (XmlNode source)
        {
            try
            {
                BulletScript toLoad = new BulletScript();
                toLoad.LoadEntityScript(source);

                // Only the first child of <damage> is used; a leading whitespace node would be
                // taken as that child.
                XmlNode damageNode = source.SelectSingleNode("./damage");
                if (damageNode != null)
                    toLoad._damage = ScriptElement.Load(damageNode.ChildNodes[0]).Value;
                else
                    toLoad._damage = new SimpleGenerator("0");

                return toLoad;
            }
            catch (Exception ex)
            {
                if (source != null)
                    throw new YuyukoXmlException(ex, source.OuterXml, "Error loading BulletScript");
                else
                    throw new YuyukoXmlException(ex, null, "Source XML is null");
            }
        }

        /// <summary>
        /// Each call builds a new factory over this same script.
        /// </summary>
        public override EntityFactory GetFactory()
        {
            return new BulletFactory(this);
        }
    }
}
