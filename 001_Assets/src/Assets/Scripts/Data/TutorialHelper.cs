/*
 * Builds hand-placed tutorial cases for the office (CLOCK), docks and casino regions, plus helpers
 * that map a region to its tutorial case type and that type to a Tutorial.Tutorials value. A
 * caller picks a CaseType and asks createTutorialCase for a case numbered from 1, then uses
 * hasNextTutorialCase to learn whether the next number exists. The limits there (8, 4, 2) match
 * how many case numbers each region dispatcher accepts. Each builder sets a grid size, the roles
 * in play, role faces with ids and cells, and location cells, then passes them to a ClockCase,
 * DocksCase or CasinoCase constructor. The class holds no fields, so calls share no state beyond
 * the System.Random passed in.
 */
using System;
using UnityEngine;
using GaldeRex.Maybe;
using System.Collections.Generic;

public static class TutorialHelper {
    /// <summary>
    /// Extension method, so it can be called as region.getTutorialType(). Only three regions map to
    /// a case type; the result feeds toTutorial and the case builders below.
    /// </summary>
    public static CaseType getTutorialType(this Regions _region) {
        switch (_region) {
            case Regions.OFFICE: return CaseType.CLOCK;
            case Regions.CASINO: return CaseType.CASINO;
            case Regions.DOCKS: return CaseType.DOCKS;
            // Any other region yields the cast value -1 instead of throwing. Passing that value on
            // to toTutorial, hasNextTutorialCase or createTutorialCase reaches their default
            // branches and throws ArgumentException, unless some CaseType member has the value -1.
            default: return (CaseType)(-1);
        }
    }
    /// <summary>
    /// Maps a case type to its main tutorial entry. Four types are accepted here; any other type
    /// throws rather than returning a fallback.
    /// </summary>
    public static Tutorial.Tutorials toTutorial(this CaseType _type) {
        switch (_type) {
            case CaseType.CLOCK: return Tutorial.Tutorials.OFFICE_MAIN;
            case CaseType.CASINO: return Tutorial.Tutorials.CASINO_MAIN;
            case CaseType.DOCKS: return Tutorial.Tutorials.DOCKS_MAIN;
            case CaseType.BACK_ALLEYS: return Tutorial.Tutorials.BACK_ALLEYS_MAIN;
            default: throw new ArgumentException($"No tutorial set up for case type {_type}!");
        }
    }
    /// <summary>
    /// Single-argument form that applies the office limit of 8 whatever the region. For example,
    /// _case 7 gives true because case 8 exists, and _case 8 gives false.
    /// </summary>
    public static bool hasNextTutorialCase(int _case)
    {
        return _case < 8;
    }
    /// <summary>
    /// True when a case numbered _case + 1 can still be built for this region. Each limit equals
    /// the highest number its dispatcher accepts: DOCKS with _case 3 gives true (case 4 exists),
    /// and with _case 4 it gives false. A type without a limit throws instead of returning false.
    /// </summary>
    public static bool hasNextTutorialCase(CaseType _type, int _case)
    {
        switch (_type)
        {
            case CaseType.CLOCK: return _case < 8;
            case CaseType.DOCKS: return _case < 4;
            case CaseType.CASINO: return _case < 2;
            default: throw new ArgumentException($"No hasNextTutorialCase set up for region {_type}!");
        }
    }

    /// <summary>
    /// Region-level entry point. It forwards only the case number and rng, so the office and docks
    /// builders run with their default reputation of 5.
    /// </summary>
    public static Case createTutorialCase(CaseType _type, int _case, System.Random _rng)
    {
        switch (_type)
        {
            case CaseType.CLOCK: return createOfficeTutorialCase(_case, _rng);
            case CaseType.DOCKS: return createDockTutorialCase(_case, _rng);
            case CaseType.CASINO: return createCasinoTutorialCase(_case, _rng);
            default: throw new ArgumentException($"No tutorial cases set up for region {_type}!!! (case: {_case})");
        }
    }
    /// <summary>
    /// Case numbers are 1-based; 0 or anything above 8 throws. _reputation is passed through
    /// unchanged to every office builder.
    /// </summary>
    public static Case createOfficeTutorialCase(int _case, System.Random _rng, int _reputation = 5) {
        switch (_case) {
            case 1: return  createOfficeTutorial1(_rng, _reputation);
            case 2: return  createOfficeTutorial2(_rng, _reputation);
            case 3: return  createOfficeTutorial3(_rng, _reputation);
            case 4: return  createOfficeTutorial4(_rng, _reputation);
            case 5: return  createOfficeTutorial5(_rng, _reputation);
            case 6: return  createOfficeTutorial6(_rng, _reputation);
            case 7: return  createOfficeTutorial7(_rng, _reputation);
            case 8: return  createOfficeTutorial8(_rng, _reputation);
            default: throw new ArgumentException($"No tutorial case {_case} set up for office region!");
        }
    }

    /// <summary>
    /// Smallest office case: a 3x3 grid with two faces on the middle row and a crime scene below
    /// them. Face ids rise in row-major order (row y first, then x), the same pattern every builder
    /// in this file follows.
    /// </summary>
    public static Case createOfficeTutorial1(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        // The evidence value handed to the case is the reputation argument itself, 5 by default,
        // with no scaling.
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.PRIEST,
            Roles.SCOUNDREL,
        };
        // Every face listed here also has its role in _rolesInGame above; each face gets a
        // distinct id and a cell inside the 3x3 grid.
        var _faceDatas = new List<RoleData>{
             CaseHelper.createRole(Roles.PRIEST, 1, new Vector2Int(0, 1), _rng),
             CaseHelper.createRole(Roles.SCOUNDREL, 2, new Vector2Int(2, 1), _rng),
        };
        // Locations take grid cells of their own. Here the crime scene at (1,2) stays clear of
        // both face cells, (0,1) and (2,1).
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(1, 2)),
        };

        // The final Maybe<int> is the optional day argument (named _day in createOfficeTutorial6),
        // set here to 1.
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 1.maybe());
    }

    public static Case createOfficeTutorial2(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.PRIEST,
            Roles.MOBSTER,
        };
        // The MOBSTER is created with PRIEST as its disguise role, so two faces present as PRIEST.
        var _faceDatas = new List<RoleData>{
             CaseHelper.createRole(Roles.PRIEST, 1, new Vector2Int(0, 1), _rng),
             CaseHelper.createSetRoleWithDisguise(Roles.MOBSTER, 2, new Vector2Int(2, 1), _rng, Roles.PRIEST),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 2)),
        };
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 2.maybe());
    }

    public static Case createOfficeTutorial3(System.Random _rng, int _reputation = 5) {
        // Built before the face list because a Spectre-typed reference is needed for
        // forceTargetAddress. The generic setter only receives the Therapist disguise, and forces
        // its info to 3. If the created role is not a Spectre, the as cast yields null and the
        // next line throws NullReferenceException.
        var _spectre = CaseHelper.createSetRoleWithDisguise<Therapist>(Roles.SPECTRE, 4, new Vector2Int(1, 1), _rng, Roles.THERAPIST,
                                                                 _t => _t.createAndForceSetInfo(3)) as Spectre;
        // 3 matches the id given to the PRIEST face below.
        _spectre.forceTargetAddress(3);

        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.PRIEST,
            Roles.THERAPIST,
            Roles.MAILMAN,
            Roles.REPORTER,
            Roles.SPECTRE,
            Roles.MOBSTER
        };
        // The Mailman is cast from the plain createRole result, and its forced info names PRIEST
        // and THERAPIST. This works as a list element because createAndForceSetInfo returns
        // something usable as RoleData.
        var _faceDatas = new List<RoleData>{
            ((CaseHelper.createRole(Roles.MAILMAN, 1, new Vector2Int(0, 0), _rng)) as Mailman).createAndForceSetInfo(Roles.PRIEST, Roles.THERAPIST),
            CaseHelper.createRole(Roles.REPORTER, 2, new Vector2Int(2, 0), _rng),
            CaseHelper.createRole(Roles.PRIEST, 3, new Vector2Int(0, 1), _rng),
            _spectre,
            CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.MOBSTER, 5, new Vector2Int(1, 2), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(2))
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(1, 0)),
        };

        // Five faces plus one crime scene take six of the nine cells.
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 3.maybe());
    }

    public static Case createOfficeTutorial4(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.PRIEST,
            Roles.MAILMAN,
            Roles.MATHEMATICIAN,
            Roles.TAILOR,
            Roles.MOBSTER,
        };
        // In each createSetRoleWithDisguise call, the first role is what the face really is and
        // the later role is the disguise. Here id 1 is a MOBSTER shown as TAILOR next to a real
        // TAILOR at id 2.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise(Roles.MOBSTER, 1, new Vector2Int(0, 0), _rng, Roles.TAILOR),
            CaseHelper.createRole(Roles.TAILOR, 2, new Vector2Int(2, 0), _rng),
            CaseHelper.createSetRole<Mailman>(Roles.MAILMAN, 3, new Vector2Int(0, 2), _rng, _m => _m.createAndForceSetInfo(Roles.TAILOR, Roles.MATHEMATICIAN)),
            CaseHelper.createRole(Roles.PRIEST, 4, new Vector2Int(2, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(1, 1)),
        };

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 4.maybe());
    }

    public static Case createOfficeTutorial5(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.PRIEST,
            Roles.VIGILANTE,
            Roles.MATHEMATICIAN,
            Roles.WEATHERMAN,
            Roles.SURGIN,
            Roles.CRITIC,
            Roles.MOBSTER,
        };
        // The generic argument of createSetRole and createSetRoleWithDisguise is the class whose
        // setter lambda forces the info. For disguised faces it matches the disguise role, as with
        // Mathematician for this CRITIC.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise<Mathematician>(Roles.CRITIC, 1, new Vector2Int(0, 0), _rng, Roles.MATHEMATICIAN, _m => _m.createAndForceSetInfo(4)),
            CaseHelper.createRole(Roles.PRIEST, 2, new Vector2Int(2, 0), _rng),
            CaseHelper.createSetRole<Weatherman>(Roles.WEATHERMAN, 3, new Vector2Int(1, 1), _rng, 
                                                 _w => _w.createAndForceSetInfo(new List<int> { 2, 4, 6 })),
            CaseHelper.createSetRoleWithDisguise(Roles.MOBSTER, 4, new Vector2Int(0, 2), _rng, Roles.PRIEST),
            CaseHelper.createRole(Roles.VIGILANTE, 5, new Vector2Int(1, 2), _rng),
            CaseHelper.createRole(Roles.SURGIN, 6, new Vector2Int(2, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 1)),
        };

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 5.maybe());
    }

    public static Case createOfficeTutorial6(System.Random _rng, int _reputation = 5) {
        // Like the Spectre in createOfficeTutorial3, this is made first so forceNoTouch can be
        // called on the Barkeep type. Its Reporter disguise has forced info 4, which matches the
        // id of the real REPORTER below.
        var _barkeep = CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.BARKEEP, 3, new Vector2Int(2, 0), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(4)) as Barkeep;
        // 6 is the id of the DRUNKARD face in the list below.
        _barkeep.forceNoTouch(6);
        
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.POISONER,
            Roles.PRIEST,
            Roles.REPORTER,
            Roles.BLOOD_HOUND,
            Roles.THERAPIST,
            Roles.MAILMAN,
            Roles.BARKEEP,
            Roles.MATHEMATICIAN,
        };
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.POISONER, 1, new Vector2Int(0, 0), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(3)),
            CaseHelper.createRole(Roles.PRIEST, 2, new Vector2Int(1, 0), _rng),
            _barkeep,
            CaseHelper.createRole(Roles.REPORTER, 4, new Vector2Int(2, 1), _rng),
            CaseHelper.createRole(Roles.BLOOD_HOUND, 5, new Vector2Int(0, 2), _rng),
            CaseHelper.createSetRoleWithDisguise<Mailman>(Roles.DRUNKARD, 6, new Vector2Int(1, 2), _rng, Roles.MAILMAN,
                                                          m => m.createAndForceSetInfo(Roles.MATHEMATICIAN, Roles.PRIEST)),
            CaseHelper.createRole(Roles.THERAPIST, 7, new Vector2Int(2, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(1, 1)),
        };
        
        // This case passes an explicit day plus alignment counts, using the longer ClockCase
        // constructor.
        var _day = 6;
        // The counts total 7 (5 + 0 + 2 + 0), matching the seven faces with ids 1 to 7. Any change
        // to the face list has to keep this sum in step.
        var _alignmentCounts = new Dictionary<RoleClassifications, int>{
            {RoleClassifications.INNOCENT, 5},
            {RoleClassifications.MEDDLER, 0},
            {RoleClassifications.UNDERLING, 2},
            {RoleClassifications.TRAITOR, 0}
        };
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, _day.maybe(), _alignmentCounts);
    }

    public static Case createOfficeTutorial7(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.SURGIN,
            Roles.BLOOD_HOUND,
            Roles.CLOCK_MAKER,
            Roles.MOBSTER,
            Roles.PRIEST,
            Roles.SERIAL_KILLER,
            Roles.REPORTER,
            Roles.THERAPIST,
        };

        // Seven faces, plus a crime scene at (0,2) and a clock tower at (2,1), fill all nine cells
        // of the 3x3 grid. Two faces appear as CLOCK_MAKER but have different forced info (11 and
        // 5), while the real CLOCK_MAKER at id 5 keeps the info createRole gives it.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRole<Surgin>(Roles.SURGIN, 1, new Vector2Int(0, 0), _rng, _s => _s.forceKillAtTrigger(true)),
            CaseHelper.createRole(Roles.THERAPIST, 2, new Vector2Int(1, 0), _rng),
            CaseHelper.createRole(Roles.BLOOD_HOUND, 3, new Vector2Int(2, 0), _rng),
            CaseHelper.createSetRoleWithDisguise<ClockMaker>(Roles.MOBSTER, 4, new Vector2Int(0, 1), _rng, Roles.CLOCK_MAKER, 
                                                                _cm => _cm.createAndForceSetInfo(11)),
            CaseHelper.createRole(Roles.CLOCK_MAKER, 5, new Vector2Int(1, 1), _rng),
            CaseHelper.createRole(Roles.REPORTER, 6, new Vector2Int(1, 2), _rng),
            CaseHelper.createSetRoleWithDisguise<ClockMaker>(Roles.SERIAL_KILLER, 7, new Vector2Int(2, 2), _rng, Roles.CLOCK_MAKER,
                                                                _cm => _cm.createAndForceSetInfo(5)),
        };

        // The crime scene is put in its own list and then copied, because the clock tower needs
        // several constructor arguments and is added separately.
        var _crimeScene = new List<LocationData>{ new CrimeScene(_rng, new Vector2Int(0, 2)) };

        // The List copy constructor gives _locDatas its own backing store, so the Add below does
        // not change _crimeScene.
        var _locDatas = new List<LocationData>(_crimeScene);

        // One ring entry (8, CLOCKTOWER) and an empty int list. The cell (2,1) is the only one
        // left free by the faces and the crime scene.
        var _clockTower = new ClockTower(
            _rng, 
            new Vector2Int(2, 1),
            new List<(int, ClockTower.ClockTowerRingAttribution)> {
                (8, ClockTower.ClockTowerRingAttribution.CLOCKTOWER)
            },
            new List<int>()
        );
        
        // Locations are kept in this order, crime scene first and then clock tower.
        _locDatas.Add(_clockTower);

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 7.maybe());
    }

    public static Case createOfficeTutorial8(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.THERAPIST,
            Roles.CONMAN,
            Roles.MATHEMATICIAN,
            Roles.COPYCAT,
            Roles.VIGILANTE,
            Roles.MOBSTER,
        };
        
        // Two faces are disguised with roles that real faces also show: CONMAN as MATHEMATICIAN
        // (real one at id 4) and COPYCAT as VIGILANTE (real one at id 5). The MOBSTER is shown as
        // THERAPIST with forced info 3.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createRole(Roles.THERAPIST, 1, new Vector2Int(0, 0), _rng),
            CaseHelper.createSetRoleWithDisguise(Roles.CONMAN, 2, new Vector2Int(1, 0), _rng, Roles.MATHEMATICIAN),
            CaseHelper.createSetRoleWithDisguise(Roles.COPYCAT, 3, new Vector2Int(0, 1), _rng, Roles.VIGILANTE),
            CaseHelper.createRole(Roles.MATHEMATICIAN, 4, new Vector2Int(2, 1), _rng),
            CaseHelper.createRole(Roles.VIGILANTE, 5, new Vector2Int(1, 2), _rng),
            CaseHelper.createSetRoleWithDisguise<Therapist>(Roles.MOBSTER, 6, new Vector2Int(2, 2), _rng, Roles.THERAPIST,
                                                                _t => _t.createAndForceSetInfo(3)),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(1, 1)),
        };

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 8.maybe());
    }
    
    
    
    
    
    /*
     * =====================
     * DOCK TUTORIAL CASES
     * =====================
     */
    public static DocksCase createDockTutorialCase(int _case, System.Random _rng, int _reputation = 5) {
        // Same 1-based dispatch as the office one, but typed to return DocksCase. Case 5 and above
        // throw, which matches the docks limit of 4 in hasNextTutorialCase.
        switch (_case) {
            case 1: return  createDockTutorial1(_rng, _reputation);
            case 2: return  createDockTutorial2(_rng, _reputation);
            case 3: return  createDockTutorial3(_rng, _reputation);
            case 4: return  createDockTutorial4(_rng, _reputation);
            default: throw new ArgumentException($"No tutorial case {_case} set up for docks region!");
        }
    }
    
    /// <summary>
    /// One SCOUNDREL face at the far corner from the Docks location at (0,0).
    /// </summary>
    public static DocksCase createDockTutorial1(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        // DocksCase takes a day count as an extra argument ahead of the role lists. It is 12 here
        // and grows in later dock tutorials (16, 16, 21).
        var _days = 12;
        var _rolesInGame = new List<Roles>{
            Roles.SCOUNDREL,
        };
        var _faceDatas = new List<RoleData>{
            CaseHelper.createRole(Roles.SCOUNDREL, 1, new Vector2Int(2, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new Docks(_rng, new Vector2Int(0, 0)),
        };
        
        return new DocksCase(_size, _evidence, _days, _rolesInGame, _faceDatas, _locDatas, 1.maybe());
    }
    
    public static DocksCase createDockTutorial2(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _days = 16;
        var _rolesInGame = new List<Roles>{
            Roles.NAVIGATOR,
            Roles.FISHERMAN,
            Roles.PIRATE,
            Roles.COASTGUARD,
            Roles.SHARK,
            Roles.MATHEMATICIAN,
            Roles.DIVER
        };
        // Five faces, with the SHARK shown as NAVIGATOR and the PIRATE shown as MATHEMATICIAN with
        // forced info 3. NAVIGATOR is listed in _rolesInGame but is only present as that disguise.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise(Roles.SHARK, 1, new Vector2Int(2, 0), _rng, Roles.NAVIGATOR),
            CaseHelper.createRole(Roles.FISHERMAN, 2, new Vector2Int(0, 1), _rng),
            CaseHelper.createRole(Roles.COASTGUARD, 3, new Vector2Int(1, 1), _rng),
            CaseHelper.createSetRoleWithDisguise<Mathematician>(Roles.PIRATE, 4, new Vector2Int(0, 2), _rng, Roles.MATHEMATICIAN, 
                                                                _m => _m.createAndForceSetInfo(3)),
            CaseHelper.createSetRole<Diver>(Roles.DIVER, 5, new Vector2Int(2, 2), _rng, _d => _d.createAndForceSetInfo(4)),
        };
        var _locDatas = new List<LocationData>{
            new Docks(_rng, new Vector2Int(1, 2)),
        };
         
        return new DocksCase(_size, _evidence, _days, _rolesInGame, _faceDatas, _locDatas, 2.maybe());
    }
    
    public static DocksCase createDockTutorial3(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _days = 16;
        var _rolesInGame = new List<Roles>{
            Roles.NAVIGATOR,
            Roles.GUNNER,
            Roles.SHIPWRECKED,
            Roles.ANGLERFISH,
            Roles.FISHERMAN,
            Roles.REPORTER
        };
        // setForcedTarget(1) points the Gunner at id 1, the real NAVIGATOR, while id 3 is a
        // SHIPWRECKED shown as NAVIGATOR.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createRole(Roles.NAVIGATOR, 1, new Vector2Int(1, 0), _rng),
            CaseHelper.createSetRole<Gunner>(Roles.GUNNER, 2, new Vector2Int(0, 1), _rng, _g => _g.setForcedTarget(1)),
            CaseHelper.createSetRoleWithDisguise(Roles.SHIPWRECKED, 3, new Vector2Int(1, 1), _rng, Roles.NAVIGATOR),
            CaseHelper.createSetRoleWithDisguise(Roles.ANGLERFISH, 4, new Vector2Int(2, 1), _rng, Roles.FISHERMAN),
            CaseHelper.createRole(Roles.REPORTER, 5, new Vector2Int(2, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new Docks(_rng, new Vector2Int(1, 2)),
        };
        
        return new DocksCase(_size, _evidence, _days, _rolesInGame, _faceDatas, _locDatas, 3.maybe());
    }
    
    public static DocksCase createDockTutorial4(System.Random _rng, int _reputation = 5) {
        // Created before the face list so that setForcedTarget can be called on the Squid type.
        // Its id 5 and cell (2,2) must match its slot in the list below.
        var _squid = CaseHelper.createSetRoleWithDisguise(Roles.SQUID, 5, new Vector2Int(2, 2), _rng, Roles.LOOKOUT) as Squid;
        // 3 is the id of the MINELAYER shown as FISHERMAN.
        _squid.setForcedTarget(3);
        
        // The only 4x4 tutorial. Coordinates run from 0 to 3, and face ids still follow row-major
        // order.
        var _size = new Vector2Int(4, 4);
        var _evidence = _reputation;
        var _days = 21;
        var _rolesInGame = new List<Roles>{
            Roles.CRABER,
            Roles.LOOKOUT,
            Roles.COASTGUARD,
            Roles.MINELAYER,
            Roles.FISHERMAN,
            Roles.SQUID,
            Roles.PIRATE_CAPTAIN,
            Roles.FALL_GUY,
            Roles.GUNNER,
            Roles.DIVER,
            Roles.BARRELMAN
        };
        var _faceDatas = new List<RoleData>{
            CaseHelper.createRole(Roles.CRABER, 1, new Vector2Int(3, 0), _rng),
            CaseHelper.createRole(Roles.LOOKOUT, 2, new Vector2Int(1, 1), _rng),
            CaseHelper.createSetRoleWithDisguise(Roles.MINELAYER, 3, new Vector2Int(2, 1), _rng, Roles.FISHERMAN),
            CaseHelper.createRole(Roles.COASTGUARD, 4, new Vector2Int(0, 2), _rng),
            _squid,
            CaseHelper.createSetRoleWithDisguise(Roles.PIRATE_CAPTAIN, 6, new Vector2Int(3, 2), _rng, Roles.DIVER),
            CaseHelper.createRole(Roles.FALL_GUY, 7, new Vector2Int(1, 3), _rng),
            CaseHelper.createRole(Roles.BARRELMAN, 8, new Vector2Int(3, 3), _rng),
        };
        // Two locations: the Docks cell and a NavalMine at (1,2). Neither cell is used by a face.
        var _locDatas = new List<LocationData>{
            new Docks(_rng, new Vector2Int(0, 3)),
            new NavalMine(_rng, new Vector2Int(1, 2))
        };
        
        return new DocksCase(_size, _evidence, _days, _rolesInGame, _faceDatas, _locDatas, 4.maybe());
    }
    
    /*
     * =====================
     * CASINO TUTORIAL CASES
     * =====================
     */
    public static CasinoCase createCasinoTutorialCase(int _case, System.Random _rng, int _reputation = 5) {
        // The casino builders take no reputation, so _reputation is not passed on. Case numbers 1
        // and 2 are accepted, matching the casino limit of 2.
        switch (_case) {
            case 1: return createCasinoTutorial1(_rng);
            case 2: return createCasinoTutorial2(_rng);
            default: throw new ArgumentException($"No tutorial case {_case} set up for casino region!");
        }
    }
    
    /// <summary>
    /// Casino cases use a chip count of 80 and a loss ratio of 1 where the other regions use
    /// evidence from reputation.
    /// </summary>
    public static CasinoCase createCasinoTutorial1(System.Random _rng) {
        var _size = new Vector2Int(3, 3);
        var _chip = 80;
        var _lossRatio = 1f;
        // An empty Maybe, so this case is built without a preset card pair.
        var _card = new Maybe<(CasinoCard, CasinoCard)>();
        
        var _rolesInGame = new List<Roles>{
            Roles.MOBSTER,
            Roles.REPORTER,
            Roles.THERAPIST,
        };
        // The MOBSTER is disguised as REPORTER with forced info 1, which is its own id, while the
        // real REPORTER sits at id 3.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.MOBSTER, 1, new Vector2Int(0, 1), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(1)),
            CaseHelper.createRole(Roles.THERAPIST, 2, new Vector2Int(1, 1), _rng),
            CaseHelper.createRole(Roles.REPORTER, 3, new Vector2Int(1, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(2, 0)),
        };
        
        // The day argument is 1, and the last constructor argument is null.
        return new CasinoCase(_size, _chip, _lossRatio, _card, _rolesInGame, _faceDatas, _locDatas, 1.maybe(), null);
    }

    
    /// <summary>
    /// Eight faces plus the crime scene at (0,1) fill all nine cells.
    /// </summary>
    public static CasinoCase createCasinoTutorial2(System.Random _rng) {
        var _size = new Vector2Int(3, 3);
        var _chip = 80;
        var _lossRatio = 1f;
        // A preset pair of cards, 6 of clubs and 12 of hearts, both built with the same two flags
        // (true, false).
        var _card =  new Maybe<(CasinoCard, CasinoCard)>((
            new CasinoCard(new CasinoCardInfo(6, CasinoCardInfo.Suit.CLUBS), true, false),
            new CasinoCard(new CasinoCardInfo(12, CasinoCardInfo.Suit.HEARTS), true, false)
        ));
        
        var _rolesInGame = new List<Roles>{
            Roles.VALET,
            Roles.THERAPIST,
            Roles.WEATHERMAN,
            Roles.PICKPOCKET,
            Roles.REPORTER,
            Roles.VISIONARY,
            Roles.COPYCAT,
            Roles.HOT_SHOT,
            Roles.DEBT_COLLECTOR
        };
        var _faceDatas = new List<RoleData>{
            CaseHelper.createRole(Roles.VALET, 1, new Vector2Int(0, 0), _rng),
            CaseHelper.createRole(Roles.THERAPIST, 2, new Vector2Int(1, 0), _rng),
            CaseHelper.createSetRole<Weatherman>(Roles.WEATHERMAN, 3, new Vector2Int(2, 0), _rng,
                                                _w => _w.createAndForceSetInfo(new List<int> { 1, 4, 6 })),
            CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.PICKPOCKET, 4, new Vector2Int(1, 1), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(1)),
            CaseHelper.createRole(Roles.VISIONARY, 5, new Vector2Int(2, 1), _rng),
            CaseHelper.createSetRoleWithDisguise(Roles.COPYCAT, 6, new Vector2Int(0, 2), _rng, Roles.THERAPIST),
            CaseHelper.createRole(Roles.HOT_SHOT, 7, new Vector2Int(1, 2), _rng),
            CaseHelper.createSetRoleWithDisguise(Roles.DEBT_COLLECTOR, 8, new Vector2Int(2, 2), _rng, Roles.HOT_SHOT),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 1)),
        };
        
        // The day argument here is 3, not the case number 2.
        return new CasinoCase(_size, _chip, _lossRatio, _card, _rolesInGame, _faceDatas, _locDatas, 3.maybe(), null);
    }
    /*
     * =============================================
     * DEPRECATED OFFICE TUTORIALS
     * =============================================
     */

    public static Case dep_createTutorial2(System.Random _rng, int _reputation = 5) {
        // These dep_ builders use the same pattern as the active ones, but none of the dispatchers
        // above reach them. Several use a 4x4 grid, where coordinates run from 0 to 3.
        var _size = new Vector2Int(4, 4);
        var _evidence =  _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.PRIEST,
            Roles.THERAPIST,
            Roles.MAILMAN,
            Roles.REPORTER,
            Roles.CASANOVA,
            Roles.MOBSTER,
        };
        // The CASANOVA face takes the Therapist disguise, and its setter forces info 3.
        var _faceDatas = new List<RoleData>{
            ((CaseHelper.createRole(Roles.MAILMAN, 1, new Vector2Int(1, 1), _rng)) as Mailman).createAndForceSetInfo(Roles.PRIEST, Roles.THERAPIST),
            CaseHelper.createRole(Roles.REPORTER, 2, new Vector2Int(3, 1), _rng),
            CaseHelper.createRole(Roles.PRIEST, 3, new Vector2Int(1, 2), _rng),
            CaseHelper.createSetRoleWithDisguise<Therapist>(Roles.CASANOVA, 4, new Vector2Int(2, 2), _rng, Roles.THERAPIST, _cast => _cast.createAndForceSetInfo(3)),
            CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.MOBSTER, 5, new Vector2Int(2, 3), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(2)),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 0)),
        };

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 2.maybe());
    }

    public static Case dep_createTutorial6(System.Random _rng, int _reputation = 5) {
        // Made up front so forceNoTouch can be called. Its id 5 and cell (1,2) are repeated by its
        // place in the face list.
        var _bark = CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.BARKEEP, 5, new Vector2Int(1, 2), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(2)) as Barkeep;
        _bark.forceNoTouch(4);

        var _size = new Vector2Int(4, 4);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.THERAPIST,
            Roles.PRIEST,
            Roles.REPORTER,
            Roles.ROMANTIC,
            Roles.TAILOR,
            Roles.MATHEMATICIAN,
            Roles.DRUNKARD,
            Roles.BARKEEP,
            Roles.SCOUNDREL
        };
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRole<Romantic>(Roles.ROMANTIC, 1, new Vector2Int(2, 0), _rng, _w => _w.setForcedPartner(6)),
            CaseHelper.createRole(Roles.TAILOR, 2, new Vector2Int(1, 1), _rng),
            CaseHelper.createRole(Roles.THERAPIST, 3, new Vector2Int(2, 1), _rng),
            CaseHelper.createSetRoleWithDisguise<Mathematician>(Roles.DRUNKARD, 4, new Vector2Int(3, 1), _rng, Roles.MATHEMATICIAN, _m => _m.createAndForceSetInfo(6)),
            _bark,
            CaseHelper.createRole(Roles.SCOUNDREL, 6, new Vector2Int(2, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 1)),
        };
        
        var _day = 6;
        // 4 + 2 = 6, matching the six faces (ids 1 to 6) in this case.
        var _alignmentCounts = new Dictionary<RoleClassifications, int>{
            {RoleClassifications.INNOCENT, 4},
            {RoleClassifications.MEDDLER, 0},
            {RoleClassifications.UNDERLING, 2},
            {RoleClassifications.TRAITOR, 0}
        };
        
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, _day.maybe(), _alignmentCounts);
    }

    public static Case dep_createTutorial7(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(4, 4);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.BOUNTY_HUNTER,
            Roles.MATHEMATICIAN,
            Roles.THERAPIST,
            Roles.ROMANTIC,
            Roles.REPORTER,
            Roles.POISONER,
            Roles.MAILMAN,
        };
        // setForcedTarget takes a target id (2) and a list of ids {2, 5, 6}, all of them face ids
        // in this case. The Romantic's forced partner 3 is the THERAPIST.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRole<BountyHunter>(Roles.BOUNTY_HUNTER, 1, new Vector2Int(1, 0), _rng, 
                                                   _w => _w.setForcedTarget(2, new List<int>{2, 5, 6})),
            CaseHelper.createRole(Roles.MATHEMATICIAN, 2, new Vector2Int(0, 1), _rng),
            CaseHelper.createRole(Roles.THERAPIST, 3, new Vector2Int(1, 1), _rng),
            CaseHelper.createSetRole<Romantic>(Roles.ROMANTIC, 4, new Vector2Int(2, 1), _rng, _w => _w.setForcedPartner(3)),
            CaseHelper.createSetRole<Reporter>(Roles.REPORTER, 5, new Vector2Int(1, 2), _rng, 
                                               _m => _m.createAndForceSetInfo(3)),
            CaseHelper.createSetRoleWithDisguise<Mailman>(Roles.POISONER, 6, new Vector2Int(1, 3), _rng, Roles.MAILMAN,
                                                          m => m.createAndForceSetInfo(Roles.MAILMAN, Roles.POISONER)),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 2)),
        };

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 7.maybe());
    }

    public static Case dep_createOfficeTutorial7(System.Random _rng, int _reputation = 5) {
        // As in the other Barkeep cases, the disguise setter forces Reporter info 2 and
        // forceNoTouch(5) refers to the DRUNKARD face id.
        var _bark = CaseHelper.createSetRoleWithDisguise<Reporter>(Roles.BARKEEP, 6, new Vector2Int(0, 2), _rng, Roles.REPORTER, _r => _r.createAndForceSetInfo(2)) as Barkeep;
        _bark.forceNoTouch(5);
        var _size = new Vector2Int(3, 3);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.MOBSTER,
            Roles.THERAPIST,
            Roles.PRIEST,
            Roles.BLOOD_HOUND,
            Roles.TAILOR,
            Roles.MATHEMATICIAN,
            Roles.REPORTER,
            Roles.DRUNKARD,
            Roles.BARKEEP,
            Roles.SCOUNDREL
        };
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise<Therapist>(Roles.MOBSTER, 1, new Vector2Int(1, 0), _rng, Roles.THERAPIST, _t => _t.createAndForceSetInfo(3)),
            CaseHelper.createRole(Roles.BLOOD_HOUND, 2, new Vector2Int(2, 0), _rng),
            CaseHelper.createRole(Roles.TAILOR, 3, new Vector2Int(0, 1), _rng),
            CaseHelper.createRole(Roles.THERAPIST, 4, new Vector2Int(1, 1), _rng),
            CaseHelper.createSetRoleWithDisguise<Mathematician>(Roles.DRUNKARD, 5, new Vector2Int(2, 1), _rng, Roles.MATHEMATICIAN, _m => _m.createAndForceSetInfo(7)),
            _bark,
            CaseHelper.createRole(Roles.SCOUNDREL, 7, new Vector2Int(1, 2), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(2, 2)),
        };
        
        var _day = 6;
        // 4 + 3 = 7, matching the seven faces with ids 1 to 7.
        var _alignmentCounts = new Dictionary<RoleClassifications, int>{
            {RoleClassifications.INNOCENT, 4},
            {RoleClassifications.MEDDLER, 0},
            {RoleClassifications.UNDERLING, 3},
            {RoleClassifications.TRAITOR, 0}
        };
        
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, _day.maybe(), _alignmentCounts);
    }

    public static Case dep_createOfficeTutorial10(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(4, 4);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.BOUNTY_HUNTER,
            Roles.MATHEMATICIAN,
            Roles.THERAPIST,
            Roles.CONMAN,
            Roles.REPORTER,
            Roles.POISONER,
            Roles.BLOOD_HOUND,
        };
        // Forced target 3 is the THERAPIST, whose own forced info 4 is the real MATHEMATICIAN. The
        // POISONER is shown as BLOOD_HOUND with forced info 2.
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRole<BountyHunter>(Roles.BOUNTY_HUNTER, 1, new Vector2Int(1, 0), _rng,
                                                    _w => _w.setForcedTarget(3, new List<int>{2, 3, 4})),
            CaseHelper.createSetRoleWithDisguise(Roles.CONMAN, 2, new Vector2Int(0, 1), _rng, Roles.MATHEMATICIAN),
            CaseHelper.createSetRole<Therapist>(Roles.THERAPIST, 3, new Vector2Int(1, 1), _rng, _t => _t.createAndForceSetInfo(4)),
            CaseHelper.createRole(Roles.MATHEMATICIAN, 4, new Vector2Int(2, 1), _rng),
            CaseHelper.createSetRole<Reporter>(Roles.REPORTER, 5, new Vector2Int(1, 2), _rng, 
                                               _m => _m.createAndForceSetInfo(3)),
            CaseHelper.createSetRoleWithDisguise<BloodHound>(Roles.POISONER, 6, new Vector2Int(1, 3), _rng, Roles.BLOOD_HOUND,
                                                          m => m.createAndForceSetInfo(2)),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 2)),
        };

        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, 7.maybe());
    }

    /// <summary>
    /// A 4x4 case combining a clock tower with a list of case quirks instead of alignment counts.
    /// </summary>
    public static Case createTestCase(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(4, 4);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.REPORTER,
            Roles.WEATHERMAN,
            Roles.PRIEST,
            Roles.SKEPTIC,
            Roles.MAILMAN,
            Roles.MATHEMATICIAN,
            Roles.CLOCK_MAKER,
            Roles.YOUNGSTER,
            Roles.MILKMAN,
            Roles.CONMAN,
        }; 
        var _faceDatas = new List<RoleData>{
            CaseHelper.createSetRoleWithDisguise(Roles.CONMAN, 1, new Vector2Int(1, 0), _rng, Roles.SKEPTIC),
            CaseHelper.createRole(Roles.REPORTER, 2, new Vector2Int(2, 0), _rng),
            CaseHelper.createRole(Roles.YOUNGSTER, 3, new Vector2Int(3, 1), _rng),
            CaseHelper.createRole(Roles.CLOCK_MAKER, 4, new Vector2Int(1, 2), _rng),
            CaseHelper.createRole(Roles.MATHEMATICIAN, 5, new Vector2Int(0, 3), _rng),
            CaseHelper.createRole(Roles.MAILMAN, 6, new Vector2Int(1, 3), _rng),
            CaseHelper.createRole(Roles.SKEPTIC, 7, new Vector2Int(2, 3), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(0, 0)),
            new ClockTower(
                _rng, 
                new Vector2Int(2, 1),
                new List<(int, ClockTower.ClockTowerRingAttribution)> {
                    (2, ClockTower.ClockTowerRingAttribution.CLOCKTOWER)
                },
                new List<int>()
            )
        };
        
        // An empty Maybe<int>, so the case gets no fixed day.
        var _day = new Maybe<int>();
        
        // Passed in the slot where tutorial 6 passes alignment counts, so this call resolves to a
        // constructor overload that takes a quirk list.
        var _cases = new List<CaseQuirks> {
            CaseQuirks.EVIL_GAZE,
            CaseQuirks.TEMPERANCE,
            CaseQuirks.SHOT_IN_THE_DARK,
            CaseQuirks.DARK_WHISPERS,
            CaseQuirks.SWIFT_JUSTICE
        };

        // Seven faces and two locations take nine of the sixteen cells.
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, _day, _cases);
    }
    
    /// <summary>
    /// A second 4x4 case with eight faces, one crime scene and no day, using the shortest ClockCase
    /// constructor.
    /// </summary>
    public static Case createTestCase2(System.Random _rng, int _reputation = 5) {
        var _size = new Vector2Int(4, 4);
        var _evidence = _reputation;
        var _rolesInGame = new List<Roles>{
            Roles.REPORTER,
            Roles.WEATHERMAN,
            Roles.PRIEST,
            Roles.SKEPTIC,
            Roles.MAILMAN,
            Roles.MATHEMATICIAN,
            Roles.CLOCK_MAKER,
            Roles.YOUNGSTER,
            Roles.MILKMAN,
            Roles.CONMAN,
        }; 
        
        var _faceDatas = new List<RoleData>{
            CaseHelper.createRole(Roles.SCOUNDREL, 1, new Vector2Int(0, 0), _rng),
            CaseHelper.createSetRoleWithDisguise(Roles.CONMAN, 2, new Vector2Int(1, 0), _rng, Roles.SKEPTIC),
            CaseHelper.createRole(Roles.SKEPTIC, 3, new Vector2Int(3, 0), _rng),
            CaseHelper.createRole(Roles.WEATHERMAN, 4, new Vector2Int(0, 1), _rng),
            CaseHelper.createRole(Roles.PRIEST, 5, new Vector2Int(0, 2), _rng),
            CaseHelper.createRole(Roles.MILKMAN, 6, new Vector2Int(3, 2), _rng),
            CaseHelper.createSetRoleWithDisguise(Roles.CRITIC, 7, new Vector2Int(0, 3), _rng, Roles.MATHEMATICIAN),
            CaseHelper.createRole(Roles.TAILOR, 8, new Vector2Int(3, 3), _rng),
        };
        var _locDatas = new List<LocationData>{
            new CrimeScene(_rng, new Vector2Int(2, 0)),
        };

        // new Maybe<int>() is an empty Maybe, so this case also has no fixed day.
        return new ClockCase(_size, _evidence, _rolesInGame, _faceDatas, _locDatas, new Maybe<int>());
    }
}
