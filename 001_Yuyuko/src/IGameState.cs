using System;
using System.Collections.Generic;

using SdlDotNet.Input;
using SdlDotNet.Graphics;
using SdlDotNet.Audio;
using Tao.OpenGl;

using Yuyuko.Script;

namespace Yuyuko
{
	/// <summary>
	/// Delegate for the handler called on key events
	/// </summary>
	/// <param name="key">the key assiciated with this event</param>
	public delegate void KeyEventHandler(Key key);

	public interface IGameState
	{
        /// <summary>
        /// The background registered through RegisterBackground.
        /// </summary>
        StageBackground Background
        {
            get;
        }

        /// <summary>
        /// Accessor for the list of bullets
        /// </summary>
        IEnumerable<Entity> BulletList { get; }

        /// <summary>
        /// Accessor for the list of bonuses
        /// </summary>
        IEnumerable<Entity> BonusList { get; }

        /// <summary>
        /// Accessor for the list of enemy
        /// </summary>
        IEnumerable<Entity> EnemyList { get; }

        /// <summary>
        /// Accessor for the list of players' shots
        /// </summary>
        IEnumerable<Entity> ShotList { get; }

        /// <summary>
        /// Accessor for the list of effects
        /// </summary>
        IEnumerable<Entity> EffectList { get; }

        /// <summary>
        /// The run stage for this session.
        /// </summary>
        Stage GameStage { get; set; }

        /// <summary>
        /// Time base is a variable time relative to the STG time stream that
        /// typically represents the stage time after paused states have been
        /// removed.
        /// </summary>
        float TimeBase { get; set; }

        /// <summary>
        /// The time based on the actual processing state of the game, accumulative
        /// depending on the length of each frame
        /// </summary>
        float Time { get; }

        /// <summary>
        /// The current game difficulty.
        /// </summary>
        float Difficulty { get; set; }

        /// <summary>
        /// The parent GameState, can be null
        /// </summary>
        IGameState Parent
        {
            get;
            set;
        }

        /// <summary>
        /// The child GameState, can be null
        /// </summary>
        IGameState Child
        {
            get;
            set;
        }

        /// <summary>
        /// Named script state shared through the game state; reading a name that was never set
        /// throws, because these are plain dictionaries.
        /// </summary>
        Dictionary<string, bool> Flags { get; }

        Dictionary<string, float> Counters { get; }

        /**********/
        /* MANAGE */
        /**********/

        /// <summary>
        /// Registers a background to be considered in logic changes
        /// </summary>
        /// <param name="background">stage background</param>
        void RegisterBackground(StageBackground background);

        /// <summary>
        /// Registers an entity as a bullet
        /// </summary>
        /// <param name="bullet">bullet entity</param>
        void RegisterBullet(Entity bullet);

        /// <summary>
        /// Registers an entity as a bonus
        /// </summary>
        /// <param name="bonus">bonus entity</param>
        void RegisterBonus(Entity bonus);

        /// <summary>
        /// Registers an entity as an enemy
        /// </summary>
        /// <param name="enemy">enemy entity</param>
        void RegisterEnemy(Entity enemy);

        /// <summary>
        /// Registers an entity as a shot
        /// </summary>
        /// <param name="shot">shot entity</param>
        void RegisterShot(Entity shot);

        /// <summary>
        /// Registers an entity as an effect
        /// </summary>
        /// <param name="effect">effect entity</param>
        void RegisterEffect(Entity effect);

        /// <summary>
        /// Requests the inherited class remove this entity
        /// from the game at the next clean-up time
        /// </summary>
        /// <param name="entity">entity to remove</param>
        void RemoveEntity(Entity entity);

        /// <summary>
        /// Requests the inherited class remove all entities whose tag matches
        /// the tag given
        /// </summary>
        /// <param name="tag">tag of entities to remove</param>
        void RemoveEntity(string tag);

        /// <summary>
        /// Clears all remaining bullets
        /// </summary>
        void ClearBullets();

        /// <summary>
        /// Removes all registered entities marked for removal
        /// </summary>
        void CleanUp();

        /*********/
        /* STATE */
        /*********/

        /// <summary>
        /// Handles the logic for this state
        /// </summary>
        /// <param name="duration">duration of frame in seconds</param>
        /// <param name="time">timestamp of frame in seconds</param>
        void Logic(float duration, float time);

        /// <summary>
        /// Handles the drawing for this state
        /// </summary>
        /// <param name="time">timestamp of frame in seconds</param>
        void Draw(float duration, float time);

        /// <summary>
        /// Begins a new game state from within this game state
        /// </summary>
        /// <param name="newState">game state to begin</param>
        void StartNestedState(IGameState newState);

        /// <summary>
        /// Hands off control to a new game state from within this game state,
        /// this state will end
        /// </summary>
        /// <param name="newState">game state to start</param>
        void HandOffState(IGameState newState);

        /// <summary>
        /// Performs a one-time copy of the values of the specified state
        /// </summary>
        /// <param name="state">IGameState to copy from</param>
        void CopyFrom(IGameState state);

        /// <summary>
        /// Ends the current game state of the game loop, returning to the 
        /// parent state if there is one, or halting if there isn't
        /// </summary>
        void EndState();

        /**********/
        /* EVENTS */
        /**********/

        /// <summary>
        /// Event fired on a key press event
        /// </summary>
        event KeyEventHandler OnKeyPress;

        /// <summary>
        /// Event handler for a key press event
        /// </summary>
        /// <param name="key">key that was pressed</param>
        void KeyPress(Key key);

        /// <summary>
        /// Event fired on a key release event
        /// </summary>
        event KeyEventHandler OnKeyRelease;

        /// <summary>
        /// Event handler for a key release event
        /// </summary>
        /// <param name="key">key that related to the event</param>
        void KeyRelease(Key key);

        /// <summary>
        /// Control methods take a Controls value cast to int, so negative values are directions and
        /// zero or more are buttons, together with the pressed state and its degree.
        /// </summary>
        void ControlChange(int control, bool state, float degree);
        void ControlUp(int control, bool state, float degree);
        void ControlDown(int control, bool state, float degree);
        /// <summary>
        /// Gives the current mouse position whenever it changes.
        /// </summary>
        void MouseChange(Vector position);
	}
}
