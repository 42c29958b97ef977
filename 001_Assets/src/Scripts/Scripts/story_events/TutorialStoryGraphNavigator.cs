using Nodes;
using System;
using System.Collections.Generic;
using GaldeRex.Maybe;

namespace Tutorial {
    // the other half of the tutorial's navigator (ToturialHandler.cs): its story variables and the wait for the player's click
    public partial class TutorialStoryGraphNavigator
    {
        private Dictionary<string,string> variables = new Dictionary<string, string>();

        private Maybe<Action> on_click = new Maybe<Action>();

        public void resetStory()
        {
            variables.Clear();
            on_click = new Maybe<Action>();
            closeText();
        }

        /// <summary>
        /// Holds <paramref name="_callback"/> until the player's next click (see <see cref="onClick"/>), which calls it once.
        /// </summary>
        public void waitForClick(Action _callback)
        {
            on_click = _callback.maybe();
            text_box_selectable.Select();
        }

        /// <summary>
        /// Called on a click: if a node waits for it, hands on to that node's callback and tells so.
        /// </summary>
        private bool tryEndClickWait()
        {
            if (!on_click.is_some)
                return false;
            Action callback = on_click.value;
            on_click = new Maybe<Action>();
            callback();
            return true;
        }

        public void setVariable(string _key, string _value)
        {
            variables[_key] = _value;
        }

        public Maybe<string> getVariable(string _key)
        {
            return variables.TryGetValue(_key, out string _value) ? _value.maybe() : new Maybe<string>();
        }
    }
}
