/*
 * String node that inserts one of four sprite links from TextHelper, chosen by the asset enum. The
 * link is wrapped only in animation and size tags, since bold, italic and colour are off and speed
 * is 1. In localised text it replaces the placeholder {SA_<UID>} with that same string.
 */
using Nodes;
using System;
using XNode;
namespace Nodes
{
    public class SpriteAssetStringNode : StringNodeBase
    {
        #region Enums
        /// <summary>
        /// Each value needs a matching arm in getLink; a value without one throws ArgumentException
        /// when the string is built.
        /// </summary>
        public enum SpriteAssets
        {
            ABILITY_ON,
            ABILITY_OFF,
            CHIPS,
            AFFECTED_COSTS,
        }
        #endregion
        #region Content Variables
        [NodeEnum]
        public SpriteAssets asset;

        #endregion
        #region Settings Variables
        public int sizePercent = 100;
        [NodeEnum]
        public TextAnimationType animation;

        #endregion


        protected override string fetchNodeString(IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return getString(); }


        private string getString()
        {
            // Because speed is fixed at 1, a link tag is added only when animation is not NONE.
            return createString(getLink(), false, false, TextColour.DEFAULT, animation, 1, sizePercent);
        }
        private string getLink()
        {
            string _link = asset switch
            {
                SpriteAssets.ABILITY_ON => TextHelper.ability_on_sprite_link,
                SpriteAssets.ABILITY_OFF => TextHelper.ability_off_sprite_link,
                SpriteAssets.CHIPS => TextHelper.chips_sprite_link,
                SpriteAssets.AFFECTED_COSTS => TextHelper.affected_by_multi_sprite_link,
                _ => throw new ArgumentException($"No link set up for sprite asset {asset}!"),
            };
            return _link;
        }
        protected override string localisationReplacements(string _localised_text, IStringFetcher _fetcher, DialogueSpeachers _speacher)
        { return _localised_text.Replace(getStringKey(), getString()); }
        /// <summary>
        /// UID 12 gives the key {SA_12}.
        /// </summary>
        private string getStringKey()
        { return $"{{SA_{UID}}}"; }

    }
}
