/*
 * Holds every named definition a game script declares, such as enemies, bullets, stages and
 * textures, together with the plugin resolvers that extend the built-in factories. Load reads an
 * XML node in two passes: first each resolver child is loaded as a plugin into the list for its
 * type, then every child element is parsed by name into the matching dictionary. All definition
 * dictionaries ignore case in their keys, and all collections are handed out directly, so callers
 * see and change the live data. Factories such as the effect and stage-condition factories consult
 * the resolver lists when a type is not built in.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Yuyuko.Script
{
    public class LibraryScript
    {
        /// <summary>
        /// Definition tables are keyed by each definition's name, except players, which are keyed
        /// by their type.
        /// </summary>
        private Dictionary<string, EnemyScript> _enemies;
        private Dictionary<string, BulletScript> _bullets;
        private Dictionary<string, BonusScript> _bonuses;
        /// <summary>
        /// Maps a texture's name property to its texture name.
        /// </summary>
        private Dictionary<string, string> _textures;
        private Dictionary<string, MovementPlanScript> _movementPlans;
        private Dictionary<string, StageScript> _stages;
        private Dictionary<string, PlayerScript> _players;
        private Dictionary<string, EffectScript> _effects;
        /// <summary>
        /// Stores a factory built at load time for each background rather than its script.
        /// </summary>
        private Dictionary<string, BackgroundFactory> _backgrounds;

        /// <summary>
        /// Resolver lists keep the order of the resolver nodes in the script, which is the order
        /// factories try them in; the effect and stage-condition factories stop at the first
        /// non-null result.
        /// </summary>
        private List<PluginActionResolver> _actionResolvers;
        private List<PluginBehaviourResolver> _behaviourResolvers;
        private List<PluginCheckResolver> _checkResolvers;
        private List<PluginGeneratorResolver> _generatorResolvers;
        private List<PluginPlayerResolver> _playerResolvers;
        private List<PluginStageResolver> _stageResolvers;
        private List<PluginStageConditionResolver> _stageConditionResolvers;
        private List<PluginBonusResolver> _bonusResolvers;
        private List<PluginEffectResolver> _effectResolvers;
        private List<PluginBackgroundResolver> _backgroundResolvers;

        /// <summary>
        /// Each property returns the field itself, not a copy.
        /// </summary>
        public Dictionary<string, BulletScript> Bullets { get { return _bullets; } }
        public Dictionary<string, BonusScript> Bonuses { get { return _bonuses; } }
        public Dictionary<string, MovementPlanScript> MovementPlans { get { return _movementPlans; } }
        public Dictionary<string, EnemyScript> Enemies { get { return _enemies; } }
        public Dictionary<string, EffectScript> Effects { get { return _effects; } }
        public Dictionary<string, BackgroundFactory> Backgrounds { get { return _backgrounds; } }
        public Dictionary<string, PlayerScript> Players { get { return _players; } }
        public Dictionary<string, string> Textures { get { return _textures; } }
        public Dictionary<string, StageScript> Stages { get { return _stages; } }

        public List<PluginActionResolver> ActionResolvers { get { return _actionResolvers; } }
        public List<PluginBehaviourResolver> BehaviourResolvers { get { return _behaviourResolvers; } }
        public List<PluginCheckResolver> CheckResolvers { get { return _checkResolvers; } }
        public List<PluginGeneratorResolver> GeneratorResolvers { get { return _generatorResolvers; } }
        public List<PluginPlayerResolver> PlayerResolvers { get { return _playerResolvers; } }
        public List<PluginStageResolver> StageResolvers { get { return _stageResolvers; } }
        public List<PluginStageConditionResolver> StageConditionResolvers { get { return _stageConditionResolvers; } }
        public List<PluginBonusResolver> BonusResolvers { get { return _bonusResolvers; } }
        public List<PluginEffectResolver> EffectResolvers { get { return _effectResolvers; } }
        public List<PluginBackgroundResolver> BackgroundResolvers { get { return _backgroundResolvers; } }

        /// <summary>
        /// InvariantCultureIgnoreCase makes "Boss" and "boss" the same key, so lookups ignore case
        /// and adding both throws.
        /// </summary>
        public LibraryScript()
        {
            _enemies = new Dictionary<string, EnemyScript>(StringComparer.InvariantCultureIgnoreCase);
            _bullets = new Dictionary<string, BulletScript>(StringComparer.InvariantCultureIgnoreCase);
            _bonuses = new Dictionary<string, BonusScript>(StringComparer.InvariantCultureIgnoreCase);
            _textures = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            _movementPlans = new Dictionary<string, MovementPlanScript>(StringComparer.InvariantCultureIgnoreCase);
            _stages = new Dictionary<string, StageScript>(StringComparer.InvariantCultureIgnoreCase);
            _players = new Dictionary<string, PlayerScript>(StringComparer.InvariantCultureIgnoreCase);
            _effects = new Dictionary<string, EffectScript>(StringComparer.InvariantCultureIgnoreCase);
            _backgrounds = new Dictionary<string, BackgroundFactory>(StringComparer.InvariantCultureIgnoreCase);

            _actionResolvers = new List<PluginActionResolver>();
            _behaviourResolvers = new List<PluginBehaviourResolver>();
            _generatorResolvers = new List<PluginGeneratorResolver>();
            _checkResolvers = new List<PluginCheckResolver>();
            _playerResolvers = new List<PluginPlayerResolver>();
            _stageResolvers = new List<PluginStageResolver>();
            _stageConditionResolvers = new List<PluginStageConditionResolver>();
            _bonusResolvers = new List<PluginBonusResolver>();
            _effectResolvers = new List<PluginEffectResolver>();
            _backgroundResolvers = new List<PluginBackgroundResolver>();
        }

        /// <summary>
        /// Builds empty tables, then loads the given node into them.
        /// </summary>
        public LibraryScript(XmlNode scriptXml)
            : this()
        {
            Load(scriptXml);
        }

        /// <summary>
        /// May be called more than once; entries accumulate, and a name already present throws from
        /// Dictionary.Add.
        /// </summary>
        public void Load(XmlNode scriptXml)
        {
            // Only direct children named resolver are read here, and they are all loaded before
            // any definition in the same node is parsed.
            foreach (XmlNode pluginNode in scriptXml.SelectNodes("./resolver"))
            {
                // A missing class, assembly or type attribute leaves null here, and reading its
                // Value throws.
                XmlAttribute pluginClass = pluginNode.Attributes["class"];
                XmlAttribute pluginAssembly = pluginNode.Attributes["assembly"];
                XmlAttribute pluginType = pluginNode.Attributes["type"];

                // Type names are matched exactly and case-sensitively; a resolver with any other
                // type is skipped.
                switch (pluginType.Value)
                {
                    case "action":
                        // The plugin is loaded from the named assembly and class, with the
                        // expected resolver type passed to the loader.
                        _actionResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginActionResolver)) as PluginActionResolver);
                        break;
                    case "behaviour":
                        _behaviourResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginBehaviourResolver)) as PluginBehaviourResolver);
                        break;
                    case "check":
                        _checkResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginCheckResolver)) as PluginCheckResolver);
                        break;
                    case "generator":
                        _generatorResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginGeneratorResolver)) as PluginGeneratorResolver);
                        break;
                    case "player":
                        _playerResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginPlayerResolver)) as PluginPlayerResolver);
                        break;
                    case "stage":
                        _stageResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginStageResolver)) as PluginStageResolver);
                        break;
                    case "stagecondition":
                        _stageConditionResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginStageConditionResolver)) as PluginStageConditionResolver);
                        break;
                    case "bonus":
                        _bonusResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginBonusResolver)) as PluginBonusResolver);
                        break;
                    case "effect":
                        _effectResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginEffectResolver)) as PluginEffectResolver);
                        break;
                    case "background":
                        _backgroundResolvers.Add(PluginLoader.LoadPlugin(pluginAssembly.Value, pluginClass.Value, typeof(PluginBackgroundResolver)) as PluginBackgroundResolver);
                        break;
                }
            }

            // All child nodes are visited, including resolver nodes and text, but only the element
            // names below are handled; the comparison is case-sensitive.
            foreach (XmlNode childNode in scriptXml.ChildNodes)
            {
                if (childNode.Name == "enemy")
                {
                    EnemyScript enemyDef = EnemyScript.Load(childNode);
                    // A duplicate enemy name, ignoring case, throws; the same holds for every
                    // table below.
                    _enemies.Add(enemyDef.Name, enemyDef);
                }
                else if (childNode.Name == "bullet")
                {
                    BulletScript bulletDef = BulletScript.Load(childNode);
                    _bullets.Add(bulletDef.Name, bulletDef);
                }
                else if (childNode.Name == "bonus")
                {
                    BonusScript bonusDef = BonusScript.Load(childNode);
                    _bonuses.Add(bonusDef.Name, bonusDef);
                }
                else if (childNode.Name == "player")
                {
                    PlayerScript playerDef = PlayerScript.Load(childNode);
                    // Players go in under their Type, so two player definitions of one type
                    // collide.
                    _players.Add(playerDef.Type, playerDef);
                }
                else if (childNode.Name == "textures")
                {
                    // Only direct texture children of a textures node are read; several textures
                    // nodes add to the same table.
                    foreach (XmlNode textureNode in childNode.SelectNodes("./texture"))
                    {
                        TextureScript textureScript = TextureScript.Load(textureNode);
                        // The key comes from the texture's name property and the value from its
                        // resolved TextureName.
                        _textures.Add(textureScript.Properties["name"], textureScript.TextureName);
                    }
                }
                else if (childNode.Name == "effect")
                {
                    EffectScript effectScript = EffectScript.Load(childNode);
                    _effects.Add(effectScript.Name, effectScript);
                }
                else if (childNode.Name == "background")
                {
                    BackgroundScript backgroundScript = BackgroundScript.Load(childNode);
                    // The factory is created as soon as the background is read, and only the
                    // factory is kept.
                    BackgroundFactory factory = backgroundScript.GetFactory();
                    _backgrounds.Add(backgroundScript.Name, factory);
                }
                else if (childNode.Name == "movement")
                {
                    MovementPlanScript movePlanScript = MovementPlanScript.Load(childNode);
                    _movementPlans.Add(movePlanScript.Name, movePlanScript);
                }
                else if (childNode.Name == "stage")
                {
                    StageScript stageScript = StageScript.Load(childNode);
                    _stages.Add(stageScript.Name, stageScript);
                }
                else if (childNode.Name == "sound")
                {
                    // The returned sound is not kept; only the call itself is made while loading.
                    SoundCache.GetSound(childNode.InnerText);
                }
            }
        }
    }
}
