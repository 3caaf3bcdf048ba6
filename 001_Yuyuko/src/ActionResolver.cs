/*
 * Builds runtime Action and Behaviour objects, each bound to a parent Entity, from parsed action
 * scripts. The two public entry points first send aggregate scripts to their own resolvers.
 * Otherwise they switch on the lowercased script type to one private resolver per type. A type
 * that no case handles is offered to the plugin resolvers in the library, and if none of them
 * returns a result an exception is thrown. The private resolvers read named parameters, fill in
 * defaults for optional ones, look up library assets by name and turn target parameters into
 * ITarget objects through TargetResolver. Nested scripts are built either by recursing into
 * ResolveAction or ResolveBehaviour or through the script's own action factory, and every library
 * lookup reads GameContext.Current.
 */
using System;
using System.Collections.Generic;
using Yuyuko.Actions;
using Yuyuko.Behaviours;
using Yuyuko.Script;

namespace Yuyuko
{
    internal class ActionResolver
    {
        /// <summary>
        /// Matching on the type is case-insensitive because the type is lowercased first, so "Fire"
        /// and "FIRE" both reach ResolveFire. The name "conditional" also appears in
        /// ResolveBehaviour, and which class it builds depends on which entry point the caller
        /// uses.
        /// </summary>
        public static Action ResolveAction(ActionScript script, Entity parent)
        {
            // Aggregate scripts are recognised by their class, not by their type string, so this
            // check has to come before the switch.
            if(script is AggregateActionScript)
                return ResolveAggregateAction(script as AggregateActionScript, parent);

            switch(script.Type.ToLower())
            {
                case "fire":
                    return ResolveFire(script, parent);

                case "altercounter":
                    return ResolveAlterCounter(script, parent);

                case "assigncounter":
                    return ResolveAssignCounter(script, parent);

                case "globalc":
                    return ResolveGlobalizeCounter(script, parent);

                case "persistc":
                    return ResolvePersistCounter(script, parent);

                case "assignflag":
                    return ResolveAssignFlag(script, parent);

                case "globalf":
                    return ResolveGlobalizeFlag(script, parent);

                case "persistf":
                    return ResolvePersistFlag(script, parent);

                case "spawn":
                    return ResolveSpawn(script, parent);

                case "spawnbonus":
                    return ResolveSpawnBonus(script, parent);

                case "sound":
                    return ResolveSound(script, parent);

                case "player":
                    return ResolvePlayer(script, parent);

                case "newstage":
                    return ResolveNewStage(script, parent);

                case "endstage":
                    return ResolveEndStage(script, parent);

                case "neststage":
                    return ResolveNestStage(script, parent);

                case "effect":
                    return ResolveEffect(script, parent);

                case "background":
                    return ResolveBackground(script, parent);

                case "goto":
                    return ResolveGoto(script, parent);

                case "ifelse":
                    return ResolveIfElse(script, parent);

                case "playmusic":
                    return ResolvePlayMusic(script, parent);

                case "stopmusic":
                    return ResolveStopMusic(script, parent);

                case "setstate":
                    return ResolveSetState(script, parent);

                case "setvelocity":
                    return ResolveSetVelocity(script, parent);

                case "altervelocity":
                    return ResolveAlterVelocity(script, parent);

                case "spawnwave":
                    return ResolveSpawnWaveAction(script, parent);

                case "remove":
                    return ResolveRemove(script, parent);

                case "kill":
                    return ResolveKill(script, parent);

                case "conditional":
                    return ResolveConditional(script, parent);

                case "clearbullets":
                    // These two types read no parameters, so the action is built here directly
                    // instead of in a helper.
                    return new ClearBulletsAction(parent);

                case "killbullets":
                    return new KillBulletsAction(parent);

                case "invincible":
                    return ResolveInvincible(script, parent);

                default:
                    // Plugin resolvers are asked in the order the library lists them, and a null
                    // result means that plugin does not handle the type. The first non-null action
                    // is returned, so an earlier plugin hides a later one that claims the same
                    // type.
                    foreach (PluginActionResolver res in GameContext.Current.Library.ActionResolvers)
                    {
                        Action action = res.ResolveAction(script, parent);
                        if(action != null)
                            return action;
                    }

                    // The message uses the type as the script wrote it, not the lowercased copy
                    // used for matching.
                    throw new Exception("Unknown action type " + script.Type);
            }
        }

        /// <summary>
        /// Dispatches the same way as ResolveAction but over behaviour types. The names "spawnwave"
        /// and "conditional" map to behaviour classes here and to action classes in ResolveAction.
        /// </summary>
        public static Behaviour ResolveBehaviour(ActionScript script, Entity parent)
        {
            if(script is AggregateBehaviourScript)
                return ResolveAggregateBehaviour(script as AggregateBehaviourScript, parent);

            switch(script.Type.ToLower())
            {
                case "periodic":
                    return ResolvePeriodic(script, parent);

                case "delayed":
                    return ResolveDelayed(script, parent);

                case "timelimited":
                    return ResolveTimeLimited(script, parent);

                case "homing":
                    return ResolveHoming(script, parent);

                case "sequence":
                    return ResolveSequence(script, parent);

                case "firespread":
                    return ResolveFireSpread(script, parent);

                case "movement":
                    return ResolveMovementPlan(script, parent);

                case "wait":
                    return ResolveWaitBehaviour(script, parent);

                case "conditional":
                    return ResolveConditionalBehaviour(script, parent);

                case "conditionalaction":
                    return ResolveConditionalActionBehaviour(script, parent);

                case "gravity":
                    return ResolveGravityBehaviour(script, parent);

                case "distance":
                    return ResolveDistanceBehaviour(script, parent);

                case "spawnwave":
                    return ResolveSpawnWave(script, parent);

                case "rotate":
                    return ResolveRotate(script, parent);

                default:
                    // This is the same plugin fallback as for actions: the first non-null
                    // behaviour wins, and if every plugin returns null the method throws.
                    foreach (PluginBehaviourResolver res in GameContext.Current.Library.BehaviourResolvers)
                    {
                        Behaviour behaviour = res.ResolveBehaviour(script, parent);
                        if(behaviour != null)
                            return behaviour;
                    }

                    throw new Exception("Unknown behaviour type " + script.Type);
            }
        }

        #region Actions

        /// <summary>
        /// Each child script goes through its own action factory with the same parent, and the
        /// results are added in script order.
        /// </summary>
        private static Action ResolveAggregateAction(AggregateActionScript script, Entity parent)
        {
            AggregateAction action = new AggregateAction(parent);

            foreach(ActionScript subScript in script.Actions)
            {
                action.Add(subScript.GetActionFactory().GetAction(parent));
            }

            return action;
        }

        /// <summary>
        /// The speed and bullet parameters are required, and the bullet name indexes
        /// Library.Bullets directly. Where the shot starts from is chosen in this order: an
        /// explicit "source" target, then an "offset" relative to the parent itself, then the
        /// overload that takes no source.
        /// </summary>
        private static Action ResolveFire(ActionScript script, Entity parent)
        {
            float speed = script.GetNumberParam("speed");
            EntityFactory bullets = GameContext.Current.Library.Bullets[script.GetStringParam("bullet")].GetFactory();
            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);

            // The tag defaults to null when the script gives none.
            string tag = script.GetStringParam("tag", null);

            if(script.HasParameter("source"))
            {
                return new FireAction(parent, speed, bullets, target,
                               TargetResolver.ResolveTarget(script.GetParameter("source"), parent), tag);
            }
            else if(script.HasParameter("offset"))
            {
                return new FireAction(parent, speed, bullets, target,
                               new OffsetTarget(new EntityTarget(parent), script.GetParameter("offset") as VectorScript), tag);
            }
            else
            {
                return new FireAction(parent, speed, bullets, target, tag);
            }
        }

        /// <summary>
        /// The counter name is lowercased before it is handed to the action, so the key is
        /// lowercase whatever case the script used.
        /// </summary>
        private static Action ResolveAssignCounter(ActionScript script, Entity parent)
        {
            string counter = script.GetStringParam("counter").ToLower();
            float value = script.GetNumberParam("value");

            return new AssignCounterAction(parent, counter, value);
        }

        /// <summary>
        /// This lowercases the counter name the same way ResolveAssignCounter does, and the value
        /// is passed on unchanged.
        /// </summary>
        private static Action ResolveAlterCounter(ActionScript script, Entity parent)
        {
            string counter = script.GetStringParam("counter").ToLower();
            float value = script.GetNumberParam("value");

            return new AlterCounterAction(parent, counter, value);
        }

        /// <summary>
        /// Unlike the assign and alter resolvers, this one passes the counter name on exactly as
        /// written, without lowercasing it.
        /// </summary>
        private static Action ResolveGlobalizeCounter(ActionScript script, Entity parent)
        {
            string counter = script.GetStringParam("counter");

            return new GlobalizeCounterAction(parent, counter);
        }

        private static Action ResolvePersistCounter(ActionScript script, Entity parent)
        {
            string counter = script.GetStringParam("counter");

            return new PersistCounterAction(parent, counter);
        }

        /// <summary>
        /// The flag name is lowercased, and the value is read as a bool parameter.
        /// </summary>
        private static Action ResolveAssignFlag(ActionScript script, Entity parent)
        {
            string flag = script.GetStringParam("flag").ToLower();
            bool value = script.GetBoolParam("value");

            return new AssignFlagAction(parent, flag, value);
        }

        /// <summary>
        /// The flag name is passed on as written, without lowercasing it.
        /// </summary>
        private static Action ResolveGlobalizeFlag(ActionScript script, Entity parent)
        {
            string flag = script.GetStringParam("flag");

            return new GlobalizeFlagAction(parent, flag);
        }

        private static Action ResolvePersistFlag(ActionScript script, Entity parent)
        {
            string flag = script.GetStringParam("flag");

            return new PersistFlagAction(parent, flag);
        }

        /// <summary>
        /// The spawn position is chosen in this order: a "target" parameter, then an "x"/"y" pair,
        /// then Vector.Empty. When only "x" is present, "y" is still read as required.
        /// </summary>
        private static Action ResolveSpawn(ActionScript script, Entity parent)
        {
            string enemy = script.GetStringParam("enemy");

            ITarget target;
            if(script.HasParameter("target"))
            {
                target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);
            }
            else if(script.HasParameter("x"))
            {
                float x = script.GetNumberParam("x");
                float y = script.GetNumberParam("y");
                target = new PositionTarget(Vector.CreateCartesian(x, y));
            }
            else
            {
                target = new PositionTarget(Vector.Empty);
            }
            string tag = script.GetStringParam("tag", null);
            ActionFactory action = null;
            // The behaviour is kept as an unresolved ActionFactory and is not turned into an
            // Action here.
            if(script.HasParameter("behaviour"))
            {
                action = (script.GetParameter("behaviour") as ActionScript).GetActionFactory();
            }

            return new SpawnAction(parent, enemy, action, target, tag);
        }

        /// <summary>
        /// The enemy is named "bonus" here, but otherwise this follows the same position, tag and
        /// behaviour rules as ResolveSpawn.
        /// </summary>
        private static Action ResolveSpawnBonus(ActionScript script, Entity parent)
        {
            string bonus = script.GetStringParam("bonus");

            ITarget target;
            if(script.HasParameter("target"))
            {
                target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);
            }
            else if(script.HasParameter("x"))
            {
                float x = script.GetNumberParam("x");
                float y = script.GetNumberParam("y");
                target = new PositionTarget(Vector.CreateCartesian(x, y));
            }
            else
            {
                target = new PositionTarget(Vector.Empty);
            }
            string tag = script.GetStringParam("tag", null);
            ActionFactory action = null;
            if(script.HasParameter("behaviour"))
            {
                action = (script.GetParameter("behaviour") as ActionScript).GetActionFactory();
            }

            // When the script gives no count, it defaults to a generator built from "1".
            IGenerator count = script.HasParameter("count") ? script.GetParameter("count").Value : new SimpleGenerator("1");

            return new SpawnBonusAction(parent, bonus, count, action, target, tag);
        }

        private static Action ResolveSound(ActionScript script, Entity parent)
        {
            string sound = script.GetStringParam("sound");

            return new PlaySoundAction(parent, sound);
        }

        /// <summary>
        /// The player type indexes Library.Players, and the factory is cast with as. The position
        /// parameter has to be a VectorScript, and its vector is computed once here, when the
        /// action is resolved.
        /// </summary>
        private static Action ResolvePlayer(ActionScript script, Entity parent)
        {
            string type = script.GetStringParam("type");
            VectorScript position = script.GetParameter("position") as VectorScript;

            PlayerFactory factory = GameContext.Current.Library.Players[type].GetFactory() as PlayerFactory;

            return new SetPlayerAction(parent, factory, position.GetVector());
        }

        /// <summary>
        /// Checking ContainsKey first means a missing stage raises a YuyukoException that names the
        /// stage, instead of a plain dictionary lookup failure.
        /// </summary>
        private static Action ResolveNewStage(ActionScript script, Entity parent)
        {
            string stage = script.GetStringParam("stage");

            if(!GameContext.Current.Library.Stages.ContainsKey(stage))
                throw new YuyukoException("Stage {0} not found in library.", stage);
            
            StageScript stageScript = GameContext.Current.Library.Stages[stage];

            return new NewStageAction(parent, stageScript);
        }

        /// <summary>
        /// This does the same lookup and check as ResolveNewStage but wraps the stage script in a
        /// NestStageAction.
        /// </summary>
        private static Action ResolveNestStage(ActionScript script, Entity parent)
        {
            string stage = script.GetStringParam("stage");

            if (!GameContext.Current.Library.Stages.ContainsKey(stage))
                throw new YuyukoException("Stage {0} not found in library.", stage);

            StageScript stageScript = GameContext.Current.Library.Stages[stage];

            return new NestStageAction(parent, stageScript);
        }

        private static Action ResolveEndStage(ActionScript script, Entity parent)
        {
            return new EndStageAction(parent);
        }

        /// <summary>
        /// The position is optional, and when it is absent a null target is passed to EffectAction.
        /// </summary>
        private static Action ResolveEffect(ActionScript script, Entity parent)
        {
            string effect = script.GetStringParam("effect");
            EffectFactory factory = GameContext.Current.Library.Effects[effect].GetFactory();
            ITarget target = script.HasParameter("position")
                ? TargetResolver.ResolveTarget(script.GetParameter("position"), parent)
                : null;

            return new EffectAction(parent, factory, target);
        }

        /// <summary>
        /// The background name indexes Library.Backgrounds, and the entry found there is used as
        /// the factory itself.
        /// </summary>
        private static Action ResolveBackground(ActionScript script, Entity parent)
        {
            string background = script.GetStringParam("background");
            BackgroundFactory factory = GameContext.Current.Library.Backgrounds[background];

            return new SetBackgroundAction(parent, factory);
        }

        private static Action ResolveGoto(ActionScript script, Entity parent)
        {
            string label = script.GetStringParam("label");

            return new GotoAction(parent, label);
        }

        /// <summary>
        /// Both branch strings and the condition are required, and the strings are passed on as
        /// written.
        /// </summary>
        private static Action ResolveIfElse(ActionScript script, Entity parent)
        {
            string trueStr = script.GetStringParam("true");
            string falseStr = script.GetStringParam("false");
            IGenerator condition = script.GetParameter("condition").Value;
            
            return new IfElseAction(parent, trueStr, falseStr, condition);
        }

        /// <summary>
        /// The music actions are built without the parent entity. The fade defaults to 0 when the
        /// script gives none.
        /// </summary>
        private static Action ResolvePlayMusic(ActionScript script, Entity parent)
        {
            string music = script.GetStringParam("music");
            float fade = script.GetNumberParam("fade", 0.0f);

            return new PlayMusicAction(music, fade);
        }

        private static Action ResolveStopMusic(ActionScript script, Entity parent)
        {
            float fade = script.GetNumberParam("fade", 0.0f);

            return new StopMusicAction(fade);
        }

        /// <summary>
        /// The state defaults to "default". What the change applies to is chosen in this order: an
        /// explicit target, then a tag, then the constructor that takes only the parent.
        /// </summary>
        private static Action ResolveSetState(ActionScript script, Entity parent)
        {
            string state = script.GetStringParam("state", "default");
            if(script.HasParameter("target"))
            {
                ScriptElement param = script.GetParameter("target");
                return new ChangeStateAction(parent, state, TargetResolver.ResolveTarget(param, parent));
            }
            else if(script.HasParameter("tag"))
            {
                string tag = script.GetStringParam("tag");
                return new ChangeStateAction(parent, state, tag);
            }
            else
            {
                return new ChangeStateAction(parent, state);
            }
        }

        /// <summary>
        /// Speed, angle, velocity and direction are each optional and become null when absent, so
        /// the action receives whichever of them the script set.
        /// </summary>
        private static Action ResolveSetVelocity(ActionScript script, Entity parent)
        {
            IGenerator speed = script.HasParameter("speed") ? script.GetParameter("speed").Value : null;
            IGenerator angle = script.HasParameter("angle") ? script.GetParameter("angle").Value : null;
            VectorScript velocity = script.HasParameter("velocity") ? script.GetParameter("velocity") as VectorScript : null;
            ITarget direction = script.HasParameter("direction")
                ? TargetResolver.ResolveTarget(script.GetParameter("direction"), parent)
                : null;
            // A direction with no speed is rejected when the action is resolved, so the script
            // error appears as soon as the action is built, not while it runs.
            if(direction != null && speed == null)
                throw new YuyukoException("If a direction for a setvelocity action is specified, the speed parameter must also be specified.");

            // The "target" parameter picks which entity the action applies to, and without it the
            // overload that takes only the parent is used.
            if(script.HasParameter("target"))
            {
                ScriptElement param = script.GetParameter("target");
                return new SetVelocityAction(parent, speed, angle, velocity, direction, TargetResolver.ResolveTarget(param, parent));
            }
            else
            {
                return new SetVelocityAction(parent,speed, angle, velocity, direction);
            }
        }

        /// <summary>
        /// This takes the same optional speed, angle and velocity parameters as ResolveSetVelocity
        /// but has no direction parameter and therefore no speed check.
        /// </summary>
        private static Action ResolveAlterVelocity(ActionScript script, Entity parent)
        {
            IGenerator speed = script.HasParameter("speed") ? script.GetParameter("speed").Value : null;
            IGenerator angle = script.HasParameter("angle") ? script.GetParameter("angle").Value : null;
            VectorScript velocity = script.HasParameter("velocity") ? script.GetParameter("velocity") as VectorScript : null;
            if(script.HasParameter("target"))
            {
                ScriptElement param = script.GetParameter("target");
                return new AlterVelocityAction(parent, speed, angle, velocity, TargetResolver.ResolveTarget(param, parent));
            }
            else
            {
                return new AlterVelocityAction(parent, speed, angle, velocity);
            }
        }

        /// <summary>
        /// The count and position parameters are required. The gap and both jitters default to
        /// generators built from "0", and the offset defaults to VectorScript.Empty.
        /// </summary>
        private static Action ResolveSpawnWaveAction(ActionScript script, Entity parent)
        {
            string enemy = script.GetStringParam("enemy");
            IGenerator count = script.GetParameter("count").Value;
            IGenerator gap = script.HasParameter("gap") ? script.GetParameter("gap").Value : new SimpleGenerator("0");
            IGenerator xJitter = script.HasParameter("xjitter") ? script.GetParameter("xjitter").Value : new SimpleGenerator("0");
            IGenerator yJitter = script.HasParameter("yjitter") ? script.GetParameter("yjitter").Value : new SimpleGenerator("0");
            VectorScript offset = script.HasParameter("offset") ? script.GetParameter("offset") as VectorScript : VectorScript.Empty;
            ActionFactory behaviour = null;
            if(script.HasParameter("behaviour"))
            {
                // As in ResolveSpawn, the behaviour stays an unresolved ActionFactory.
                behaviour = (script.GetParameter("behaviour") as ActionScript).GetActionFactory();
            }
            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("position"), parent);
            string tag = script.GetStringParam("tag", null);

            return new SpawnWaveAction(parent, enemy, count, gap, offset, xJitter, yJitter, behaviour, target, tag);
        }

        /// <summary>
        /// When there is no target, the tag is used instead and may be null if the script gave
        /// none.
        /// </summary>
        private static Action ResolveRemove(ActionScript script, Entity parent)
        {
            if(script.HasParameter("target"))
            {
                return new RemoveAction(parent, TargetResolver.ResolveTarget(script.GetParameter("target"), parent));
            }
            else
            {
                return new RemoveAction(parent, script.GetStringParam("tag", null));
            }
        }

        private static Action ResolveKill(ActionScript script, Entity parent)
        {
            if(script.HasParameter("target"))
            {
                return new KillAction(parent, TargetResolver.ResolveTarget(script.GetParameter("target"), parent));
            }
            else
            {
                return new KillAction(parent, script.GetStringParam("tag", null));
            }
        }

        /// <summary>
        /// The nested action is resolved straight away through its factory for this parent, unlike
        /// the spawn resolvers, which keep the factory.
        /// </summary>
        private static Action ResolveConditional(ActionScript script, Entity parent)
        {
            IGenerator condition = script.GetParameter("condition").Value;
            Action action = (script.GetParameter("action") as ActionScript).GetActionFactory().GetAction(parent);

            return new ConditionalAction(parent, condition, action);
        }

        /// <summary>
        /// When the script gives no value, it defaults to a generator built from "true", and when
        /// it gives no target, the parent entity itself is used.
        /// </summary>
        private static Action ResolveInvincible(ActionScript script, Entity parent)
        {
            IGenerator condition = script.HasParameter("value")
                ? script.GetParameter("value").Value
                : new SimpleGenerator("true");

            ITarget target = script.HasParameter("target")
                ? TargetResolver.ResolveTarget(script.GetParameter("target"), parent)
                : new EntityTarget(parent);

            return new InvincibleAction(parent, condition, target);
        }

        #endregion

        #region Behaviours

        /// <summary>
        /// Each child script goes through its factory's GetBehaviour with the same parent, and the
        /// results are added in script order.
        /// </summary>
        private static Behaviour ResolveAggregateBehaviour(AggregateBehaviourScript script, Entity parent)
        {
            AggregateBehaviour behaviour = new AggregateBehaviour(parent);

            foreach(ActionScript subScript in script.Behaviours)
            {
                behaviour.Add(subScript.GetActionFactory().GetBehaviour(parent));
            }

            return behaviour;
        }

        /// <summary>
        /// Every numeric parameter, the target and the bullet are required, while the two sound
        /// names and the tag default to null. The bullet factory is cast with as to BulletFactory.
        /// </summary>
        private static Behaviour ResolveFireSpread(ActionScript script, Entity parent)
        {
            float shotPeriod = script.GetNumberParam("shotPeriod");
            // The cast truncates toward zero, so a shotCount of 3.9 gives 3 shots.
            int shotCount = (int)script.GetNumberParam("shotCount");
            float anglePeriod = script.GetNumberParam("anglePeriod");
            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);
            float spreadPeriod = script.GetNumberParam("spreadPeriod");
            float speed = script.GetNumberParam("speed");
            BulletFactory bullets = GameContext.Current.Library.Bullets[script.GetStringParam("bullet")].GetFactory() as BulletFactory;
            string sound = script.GetStringParam("sound", null);
            string spreadSound = script.GetStringParam("spreadSound", null);

            string tag = script.GetStringParam("tag", null);

            Behaviour behaviour;
            // The firing origin is chosen in the same order as in ResolveFire: source, then offset
            // from the parent, then none.
            if(script.HasParameter("source"))
            {
                behaviour = new FireSpreadBehaviour(parent, shotPeriod, shotCount, anglePeriod, target,
                            spreadPeriod, speed, bullets,
                            TargetResolver.ResolveTarget(script.GetParameter("source"), parent), sound, spreadSound, tag);
            }
            else if(script.HasParameter("offset"))
            {
                behaviour = new FireSpreadBehaviour(parent, shotPeriod, shotCount, anglePeriod, target,
                            spreadPeriod, speed, bullets,
                            new OffsetTarget(new EntityTarget(parent), script.GetParameter("offset") as VectorScript), sound, spreadSound, tag);
            }
            else
            {
                behaviour = new FireSpreadBehaviour(parent, shotPeriod, shotCount, anglePeriod, target,
                            spreadPeriod, speed, bullets, sound, spreadSound, tag);
            }

            return behaviour;
        }

        /// <summary>
        /// The nested action is resolved by calling ResolveAction recursively instead of going
        /// through its factory.
        /// </summary>
        private static Behaviour ResolveWaitBehaviour(ActionScript script, Entity parent)
        {
            float time = script.GetNumberParam("time");
            Action action = ResolveAction(script.GetParameter("action") as ActionScript, parent);

            return new WaitBehaviour(parent, time, action);
        }

        /// <summary>
        /// The inner behaviour comes from a recursive call to ResolveBehaviour, so any behaviour
        /// type, including plugin types, can be wrapped.
        /// </summary>
        private static Behaviour ResolveConditionalBehaviour(ActionScript script, Entity parent)
        {
            IGenerator condition = script.GetParameter("condition").Value;
            Behaviour behaviour = ResolveBehaviour(script.GetParameter("behaviour") as ActionScript, parent);

            return new ConditionalBehaviour(parent, condition, behaviour);
        }

        /// <summary>
        /// This pairs a required condition with an action resolved recursively through
        /// ResolveAction.
        /// </summary>
        private static Behaviour ResolveConditionalActionBehaviour(ActionScript script, Entity parent)
        {
            IGenerator condition = script.GetParameter("condition").Value;
            Action action = ResolveAction(script.GetParameter("action") as ActionScript, parent);

            return new ConditionalActionBehaviour(parent, condition, action);
        }

        /// <summary>
        /// The acceleration and target parameters are required, while maxspeed and radius are
        /// optional and are passed as null when absent.
        /// </summary>
        private static Behaviour ResolveGravityBehaviour(ActionScript script, Entity parent)
        {
            IGenerator maxSpeed = script.HasParameter("maxspeed")
                ? script.GetParameter("maxspeed").Value
                : null;

            IGenerator acceleration = script.GetParameter("acceleration").Value;

            IGenerator radius = script.HasParameter("radius")
                ? script.GetParameter("radius").Value
                : null;

            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);

            return new GravityBehaviour(parent, target, maxSpeed, acceleration, radius);
        }

        /// <summary>
        /// Both the "in" and "out" behaviours are optional and are resolved recursively, so either
        /// can be null. The distance and target parameters are required.
        /// </summary>
        private static Behaviour ResolveDistanceBehaviour(ActionScript script, Entity parent)
        {
            IGenerator distance = script.GetParameter("distance").Value;
            Behaviour @in = script.HasParameter("in")
                ? ResolveBehaviour(script.GetParameter("in") as ActionScript, parent)
                : null;
            Behaviour @out = script.HasParameter("out")
                ? ResolveBehaviour(script.GetParameter("out") as ActionScript, parent)
                : null;

            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);

            return new DistanceBehaviour(parent, target, distance, @in, @out);
        }

        /// <summary>
        /// The plan named by the script indexes Library.MovementPlans and is turned into a movement
        /// plan for this parent right away.
        /// </summary>
        private static Behaviour ResolveMovementPlan(ActionScript script, Entity parent)
        {
            string planKey = script.GetStringParam("plan");

            return new MovementPlanBehaviour(parent,
                GameContext.Current.Library.MovementPlans[planKey].GetMovementPlanFactory().GetMovementPlan(parent));
        }

        /// <summary>
        /// The period is read as a number, and the repeated action is resolved recursively through
        /// ResolveAction.
        /// </summary>
        private static Behaviour ResolvePeriodic(ActionScript script, Entity parent)
        {
            float period = script.GetNumberParam("period");
            Action action = ResolveAction(script.GetParameter("action") as ActionScript, parent);

            return new PeriodicActionBehaviour(parent, period, action);
        }

        /// <summary>
        /// The delay and the wrapped behaviour are both required, and the behaviour is resolved
        /// recursively.
        /// </summary>
        private static Behaviour ResolveDelayed(ActionScript script, Entity parent)
        {
            float delay = script.GetNumberParam("delay");
            Behaviour behaviour = ResolveBehaviour(script.GetParameter("behaviour") as ActionScript, parent);

            return new DelayedBehaviour(parent, delay, behaviour);
        }

        /// <summary>
        /// This works the same way as ResolveDelayed but with a time limit in place of a delay.
        /// </summary>
        private static Behaviour ResolveTimeLimited(ActionScript script, Entity parent)
        {
            float limit = script.GetNumberParam("limit");
            Behaviour behaviour = ResolveBehaviour(script.GetParameter("behaviour") as ActionScript, parent);

            return new TimeLimitBehaviour(parent, limit, behaviour);
        }

        private static Behaviour ResolveHoming(ActionScript script, Entity parent)
        {
            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("target"), parent);
            // Convert.ToInt32 rounds to the nearest integer and sends exact halves to the even
            // number, so 2.5 becomes 2 and 3.5 becomes 4. This differs from the truncating cast in
            // ResolveFireSpread.
            int speed = Convert.ToInt32(script.GetNumberParam("speed"));
            int turnangle = Convert.ToInt32(script.GetNumberParam("turnangle"));

            return new HomingMoveBehaviour(parent, target, speed, turnangle);
        }

        /// <summary>
        /// This reads the same parameters and defaults as ResolveSpawnWaveAction but builds a
        /// SpawnWaveBehaviour instead of an action.
        /// </summary>
        private static Behaviour ResolveSpawnWave(ActionScript script, Entity parent)
        {
            string enemy = script.GetStringParam("enemy");
            IGenerator count = script.GetParameter("count").Value;
            IGenerator gap = script.HasParameter("gap") ? script.GetParameter("gap").Value : new SimpleGenerator("0");
            IGenerator xJitter = script.HasParameter("xjitter") ? script.GetParameter("xjitter").Value : new SimpleGenerator("0");
            IGenerator yJitter = script.HasParameter("yjitter") ? script.GetParameter("yjitter").Value : new SimpleGenerator("0");
            VectorScript offset = script.HasParameter("offset") ? script.GetParameter("offset") as VectorScript : VectorScript.Empty;
            ActionFactory behaviour = null;
            if(script.HasParameter("behaviour"))
            {
                behaviour = (script.GetParameter("behaviour") as ActionScript).GetActionFactory();
            }
            ITarget target = TargetResolver.ResolveTarget(script.GetParameter("position"), parent);

            string tag = script.GetStringParam("tag", null);

            return new SpawnWaveBehaviour(parent, enemy, count, gap, offset, xJitter, yJitter, behaviour, target, tag);
        }

        /// <summary>
        /// The axis parameter is required.
        /// </summary>
        private static Behaviour ResolveRotate(ActionScript script, Entity parent)
        {
            ITarget axis = TargetResolver.ResolveTarget(script.GetParameter("axis"), parent);

            IGenerator omega = script.HasParameter("omega") ? script.GetParameter("omega").Value : null;
            IGenerator velocity = script.HasParameter("velocity") ? script.GetParameter("velocity").Value : null;
            // At least one of omega and velocity must be present, and both may be given. Unlike
            // the YuyukoException used by other resolvers, this check throws a plain Exception.
            if(omega == null && velocity == null)
                throw new Exception("Rotate behaviour must have either omega or velocity parameters");

            IGenerator radius = null;
            if(script.HasParameter("radius"))
            {
                radius = script.GetParameter("radius").Value;
            }
            // The radius stays null when absent, while the radial speed defaults to a generator
            // built from "0".
            IGenerator radialSpeed = script.HasParameter("radialspeed")
                                         ? script.GetParameter("radialspeed").Value
                                         : new SimpleGenerator("0");

            return new RotateBehaviour(parent, axis, omega, velocity, radius, radialSpeed);
        }

        private static Behaviour ResolveSequence(ActionScript script, Entity parent)
        {
            // Each item's behaviour runs for its period; sequences loop unless looping is false.
            BehaviourSequence result = script.GetBoolParam("looping", true)
                ? new BehaviourLoopingSequence(parent)
                : new BehaviourSequence(parent);

            // Each item's key is the float handed to Add alongside the behaviour, which is
            // resolved recursively. Items are added in the order in which script.Items.Values
            // enumerates them.
            foreach (KeyValuePair<float, ScriptElement> item in script.Items.Values)
                result.Add(ResolveBehaviour(item.Value as ActionScript, parent), item.Key);

            return result;
        }
        #endregion
    }
}
