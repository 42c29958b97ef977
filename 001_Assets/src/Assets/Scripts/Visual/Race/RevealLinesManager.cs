/*
 * Spawns one RevealLine for each setting a role returns for a case snapshot, and keeps the lines
 * so destroyLines can retire them together. Each endpoint comes from the setting relative to the
 * board manager and is offset by the board's local x and y. Colour is looked up by the setting's
 * colour key.
 */
using GaldeRex.Extensions.Vector;
using GaldeRex.Serializable;
using System.Collections.Generic;
using UnityEngine;

namespace Visual
{
    public class RevealLinesManager : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private RectTransform lines_parent;
        [SerializeField] private BoardVisualManager board_manager;

        [Header("Prefabs")]
        [SerializeField] private RevealLine line_prefab;

        [Header("Colour Settings")]
        [SerializeField] private SerializableDictionary<RevealLineColour, Color> line_colours;

        private List<RevealLine> lines = new List<RevealLine>();

        public void checkRevealLines(RoleData _role, CaseSnapshot _snap)
        {
            _role.getRevealLines(_snap).ForEach(drawLine);
        }

        public void destroyLines()
        {
            // Each line animates its own removal and then destroys itself, so the list is cleared
            // at once without waiting for them.
            lines.ForEach(_l => _l.destroyLine());
            lines.Clear();
        }

        #region private methods

        private void drawLine(RevealLineSettings _line_settings)
        {
            RevealLine new_line = Instantiate(line_prefab, lines_parent);

            // line_colours must hold an entry for the setting's colour key.
            new_line.makeLine(board_manager.transform.localPosition.xy() + _line_settings.get_from(board_manager),
                board_manager.transform.localPosition.xy() + _line_settings.get_to(board_manager), line_colours[_line_settings.colour]);

            lines.Add(new_line);
        }

        #endregion
    }
}
