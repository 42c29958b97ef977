using System;
using System.Collections.Generic;
using GaldeRex.Maybe;
using Nodes;
using UnityEngine;

namespace Tutorial {
    // the tutorial graph of each tutorial level (case type, level number) that TutorialHandler starts; a level without one has no tutorial
    [CreateAssetMenu(menuName = "ScriptableObject/Tutorial Data SO")]
    public class TutorialDataSO : ScriptableObject
    {
        [Serializable]
        public struct TutorialLevel
        {
            public CaseType case_type;
            public int level;
            public StoryNodeGraph graph;
        }

        [SerializeField] private List<TutorialLevel> tutorial_levels = new List<TutorialLevel>();

        public Maybe<StoryNodeGraph> this[CaseType _case_type, int _level]
        {
            get
            {
                int index = tutorial_levels.FindIndex(_t => _t.case_type == _case_type && _t.level == _level && _t.graph != null);
                return index < 0 ? new Maybe<StoryNodeGraph>() : tutorial_levels[index].graph.maybe();
            }
        }
    }
}
