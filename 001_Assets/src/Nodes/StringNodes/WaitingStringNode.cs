/*
 * String node that inserts a pause: a link tagged T_Wait{duration} around a zero-width space, so
 * it adds no visible character. For example, a duration of 1.5 gives T_Wait{1.5}. The placeholder
 * {W_<UID>} in localised text is replaced with the same markup.
 */
using XNode;
namespace Nodes
{
    public class WaitingStringNode : StringNodeBase
    {
        #region Waiting Variables
        public float wait_duration = 1;
        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return $"<link={'\"'}{getWaitingTag()}{'\"'}>\u200B</link>"; }
        private string getWaitingTag()
        { return $"T_Wait{{{wait_duration}}}"; }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return _localised_text.Replace(getStringKey(), fetchNodeString(_fetcher, _speacher)); }
        private string getStringKey()
        { return $"{{W_{UID}}}"; }
    }
}
