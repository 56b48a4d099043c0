/*
 * What agents say when an abnormality acts, by creature id, in one shared, lazily created
 * instance. It is filled from CreatureLyrics.xml together with CreatureLyrics, whose isLoaded
 * reports this table's state.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentLyrics
{
    public class CreatureReaction
    {
        public long creatureId;
        /// <summary>
        /// The lines an agent may say when the creature uses its special action.
        /// </summary>
        public CreatureLyrics.CreatureLyric action;
    }

    private static AgentLyrics _instance;
    private Dictionary<long, CreatureReaction> _reactions = new Dictionary<long, CreatureReaction>();
    private bool _loaded;

    public static AgentLyrics instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AgentLyrics();
            }
            return _instance;
        }
    }

    public bool IsLoaded()
    {
        return _loaded;
    }

    public void Init(CreatureReaction[] reactions)
    {
        _reactions.Clear();
        foreach (CreatureReaction reaction in reactions)
        {
            _reactions[reaction.creatureId] = reaction;
        }
        _loaded = true;
    }

    /// <summary>
    /// An unknown id is logged and gives null.
    /// </summary>
    public CreatureReaction GetCreatureReaction(long creatureId)
    {
        CreatureReaction reaction;
        if (_reactions.TryGetValue(creatureId, out reaction))
        {
            return reaction;
        }
        Debug.LogError("No creature reaction for " + creatureId);
        return null;
    }
}
