/*
 * Draws one pie chart at a time from a list of charts built out of CaseStats, and lets the player
 * cycle through them and hover slices. setPossibleCharts builds the list and shows the first
 * chart; swapGraph relies on that list. setUp turns a chart's counts into coloured fractions
 * sorted by size, and setUpSlices places reused or new slice objects by rotation. A coroutine
 * started by startHoverCheck polls the mouse every frame and calls onHover and onUnhover when the
 * hovered slice changes. stopHoverCheck halts it and unhovers all slices.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;

using TMPro;

using GaldeRex.Maybe;
using GaldeRex.Coroutines;
using GaldeRex.Extensions;
using GaldeRex.Extensions.Collections;

using BraleRo;

using Localisation;

using GameStats;


public class PieChart : MonoBehaviour, IAmLocalised
{
    [Header("References")]
    [SerializeField] private TMP_Text pie_chart_title;
    [SerializeField] private RectTransform pie_slice_parent;
    [Header("Prefabs")]
    [SerializeField] private PieSlice pie_slice_prefab;
    [Header("Settings")]
    [SerializeField] private List<Color> pie_slice_colours;

    /// <summary>
    /// Slice objects are kept and reused across charts. Those beyond the current chart's count are
    /// closed, not destroyed.
    /// </summary>
    private List<PieSlice> slices = new List<PieSlice>();

    /// <summary>
    /// Chart list for the current stats, rebuilt by each setPossibleCharts call.
    /// </summary>
    private List<PieChartSettings> possible_charts = new List<PieChartSettings>();

    /// <summary>
    /// Index in possible_charts of the chart on screen.
    /// </summary>
    private int current = 0;


    private CoroutineRunner hover_check_runner;



    private void Awake()
    {
        // Created in Awake so the runner exists before startHoverCheck or stopHoverCheck are
        // called.
        hover_check_runner = new CoroutineRunner( this );
    }



    public void setPossibleCharts( CaseStats _stats )
    {
        // Cleared first so charts from earlier stats do not remain.
        possible_charts.Clear();


        // The arrested, died and investigated charts are always added, even when empty, so the
        // list holds at least three charts. Abilities are added only when some were used. Escaped
        // roles are added only for docks stats with entries. Keys become labels through
        // TextHelper.toString.
        possible_charts.Add( ( new PieChartSettings( 
            LocalisationHelper.checkTranslation( localisation_asset, loc_arr_title_key, englishArrested, false )
        ,   _stats.arrested.keySelect( _r => TextHelper.toString( _r ) ) ) ) );


        possible_charts.Add( ( new PieChartSettings( 
            LocalisationHelper.checkTranslation( localisation_asset, loc_dea_title_key, englishDied, false )
        ,   _stats.died.keySelect( _r => TextHelper.toString( _r ) ) ) ) );


        if ( _stats.ability_used.Count > 0 )
        {
            possible_charts.Add( ( new PieChartSettings( 
                LocalisationHelper.checkTranslation( localisation_asset, loc_abs_title_key, englishAbilities, false )
            ,   _stats.ability_used.keySelect( _r => TextHelper.toString( _r ) ) ) ) );
        }

        if ( _stats is DocksCaseStats _dstats && _dstats.evil_uncaptured.Count > 0 )
        {
            possible_charts.Add( ( new PieChartSettings( 
                LocalisationHelper.checkTranslation( localisation_asset, loc_esc_title_key, englishEscaped, false )
            ,   _dstats.evil_uncaptured.keySelect( _r => TextHelper.toString( _r ) ) ) ) );
        }


        possible_charts.Add( ( new PieChartSettings( 
            LocalisationHelper.checkTranslation( localisation_asset, loc_inv_title_key, englishInvestigate, false )
        ,   _stats.investigated.keySelect( _r => TextHelper.toString( _r ) ) ) ) );


        // Each new set of stats starts on the first chart, roles arrested.
        current = 0;

        setUp( possible_charts[current] );
    }

    private string englishInvestigate()
    {
        return "Roles Investigated";
    }

    private string englishArrested()
    {
        return "Roles Arrested";
    }

    private string englishDied()
    {
        return "Roles Died";
    }

    private string englishAbilities()
    {
        return "Abilities Used";
    }

    private string englishEscaped()
    {
        return "Roles Escaped";
    }



    private void setUp( PieChartSettings _chart_data )
    {
        pie_chart_title.text = _chart_data.name;



        List<PieSliceSetting> pie_slices = new List<PieSliceSetting>();


        float total_size = 0;


        int col = 0;
        // Colours are picked before sorting, so a category's colour follows its position in the
        // dictionary, not its size rank.
        foreach ( var kvp in _chart_data.data )
        {
            total_size += kvp.Value;

            // The three-argument constructor stores the count as both size and data. Size is later
            // normalised, while data keeps the raw count for the slice label.
            pie_slices.Add( new PieSliceSetting( kvp.Key, pie_slice_colours[col % pie_slice_colours.Count], kvp.Value ) );

            col++;
        }



        // Largest slices come first.
        pie_slices = pie_slices.OrderByDescending( _s => _s.size ).ToList();


        // Each size is divided by the total so the fractions sum to 1: counts of 3 and 1 become
        // 0.75 and 0.25. With no entries the list is empty and nothing is divided.
        pie_slices.ForEach( _s => _s.normaliseSize( total_size ) );



        setUpSlices( pie_slices );
    }

    private void setUpSlices( List<PieSliceSetting> _settings )
    {
        float total = 0;

        for ( int _s = 0; _s < _settings.Count; _s++ )
        {
            // A new slice is instantiated only when this chart has more slices than already exist.
            if ( _s >= slices.Count )
            {
                slices.Add( Instantiate( pie_slice_prefab, pie_slice_parent ) );
            }


            // The first slice starts at 0 degrees; each later one starts at 360 minus the fraction
            // placed so far times 360. With 0.75 and 0.25, the second starts at 360 - 270 = 90.
            slices[_s].setUp( _s == 0 ? 0 : 360 - total * 360
                            , _settings[_s].size
                            , _settings[_s].section_colour
                            , _settings[_s].section
                            , _settings[_s].data.ToString() );

            total += _settings[_s].size;
        }


        // Slices left over from a larger earlier chart are closed.
        for ( int _s = _settings.Count; _s < slices.Count; _s++ )
        {
            slices[_s].close();
        }
    }

    public void swapGraph( bool _right )
    {
        // Wraps in both directions. With 4 charts, right from 3 gives 4 % 4 = 0. Left from 0 gives
        // -1, which C# % keeps negative, so adding the count makes it 3.
        current = current + ( _right ? 1 : -1 );

        current %= possible_charts.Count;

        if ( current < 0 )
        {
            current += possible_charts.Count;
        }


        setUp( possible_charts[current] );
    }



    public void startHoverCheck()
    {
        // Starts the per-frame hover polling through the runner.
        hover_check_runner.run( checkHovering() );
    }

    public void stopHoverCheck()
    {
        hover_check_runner.stop();


        // Stopping the loop alone could leave the last hovered slice in its hover state.
        slices.ForEach( _s => _s.onUnhover() ); // Make sure all slices are un-hovered
    }

    private IEnumerator checkHovering()
    {
        // The slice hovered on the previous frame, so hover calls fire only when it changes.
        Maybe<PieSlice> last_hovering = new Maybe<PieSlice>();


        while ( true )
        {
            var new_hover = findHoveringSlice();


            // Unhovers the old slice when the mouse has left every slice or moved onto a different
            // one.
            if ( last_hovering.is_some && ( !new_hover.is_some || new_hover.value != last_hovering.value ) )
            {
                last_hovering.value.onUnhover();

                last_hovering = new Maybe<PieSlice>();
            }


            // Because a change has just cleared last_hovering, a newly entered slice is hovered in
            // that same frame.
            if ( new_hover.is_some && !last_hovering.is_some )
            {
                new_hover.value.onHover();

                last_hovering = new_hover;
            }


            // Waits one frame between checks; the loop only ends when the runner stops it.
            yield return null;
        }
    }

    private Maybe<PieSlice> findHoveringSlice()
    {
        // Closed slices are ignored, so leftovers from a bigger chart never match.
        var open_slices = slices.Where( _s => _s.open ).ToList();

        if ( open_slices.Count == 0 )
        {
            return new Maybe<PieSlice>();
        }

        // The first open slice's width is treated as the pie's diameter.
        float width = open_slices[0].rect_transform.sizeDelta.x; // Get the size of the slices


        // Mouse offset from the pie centre in screen space.
        Vector2 mouse_pos = Input.mousePosition - Camera.main.WorldToScreenPoint( pie_slice_parent.position ); // This is somewhat better on 'jittery' hover


        // Is the mouse not within the circle?
        if ( mouse_pos.magnitude > width * 0.51f ) // A little extra
        {
            return new Maybe<PieSlice>();
        }



        // SignedAngle from down lies in -180..180, so after subtracting 180 the value lies in
        // -360..0, and -dir_2d in 0..360. A mouse straight below the centre gives 180.
        float dir_2d = Vector2.SignedAngle( Vector2.down, mouse_pos.normalized ) - 180;


        // Open slices are checked in placement order, and the first whose rotation_end is above
        // the angle is returned; past all of them, none is hovered.
        for ( int s = 0; s < open_slices.Count; s++ )
        {
            if ( -dir_2d < open_slices[s].rotation_end )
            {
                return open_slices[s].maybe();
            }
        }


        return new Maybe<PieSlice>();
    }



    /// <summary>
    /// A chart's title plus label-to-count data.
    /// </summary>
    private class PieChartSettings
    {
        public string name;

        public Dictionary<string, int> data;
        
        

        public PieChartSettings( string _name, Dictionary<string, int> _data )
        {
            name = _name;
            
            data = _data;
        }
    }

    /// <summary>
    /// One slice's label, colour, normalised fraction in size and raw count in data.
    /// </summary>
    private class PieSliceSetting
    {
        public string section;
        
        public Color section_colour;


        public float size;

        public int data;


        public PieSliceSetting( string _section, Color _color, float _size, int _data )
        {
            section = _section;
            section_colour = _color;

            size = _size;

            data = _data;
        }

        public PieSliceSetting( string _section, Color _color, int _data ) : this( _section, _color, _data, _data ) {}



        /// <summary>
        /// Turns a raw count into a fraction of _total; setUp calls it once per slice after
        /// sorting.
        /// </summary>
        public void normaliseSize( float _total )
        {
            size /= _total;
        }
    }



    private AssetKey localisation_asset => LocalisationHelper.ui_asset;

    private string loc_inv_title_key => "PieChartTitle [investigate]";
    
    private string loc_arr_title_key => "PieChartTitle [arrests]";
   
    private string loc_dea_title_key => "PieChartTitle [dead]";
   
    private string loc_abs_title_key => "PieChartTitle [abilities]";
   
    private string loc_esc_title_key => "PieChartTitle [escaped]";
}
