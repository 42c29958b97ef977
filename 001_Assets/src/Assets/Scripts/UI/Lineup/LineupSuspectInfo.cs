/*
 * Builds one lineup suspect's looks, age, height and name from a list of clues, so that the
 * suspect fits all, none or only some of them. The constructor picks each attribute through
 * SuspectClueHelper, which either reads the first clue that has data or draws from _rng. For
 * CONFORM_SOME and RANDOM_NOT_ALL it then asks clues to force one of them false or true. Only
 * after that are the clue-free traits drawn and has_hat derived. createTrueSuspectElements then
 * turns the final flags into the SuspectElements list that LineupSuspect shows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using GaldeRex.Extensions;
using GaldeRex.Maybe;
using GaldeRex.Generic;

namespace Lineup
{
    /// <summary>
    /// Each instance is complete once the constructor returns; LineupSuspect reads male, age,
    /// height_index, the name indices and suspect_elements from it.
    /// </summary>
    public class LineupSuspectInfo
    {
        /// <summary>
        /// CONFORM_ALL takes values from the clues. CONFORM_NONE negates or contradicts them.
        /// CONFORM_SOME and RANDOM_NOT_ALL start from random values and are then corrected so that
        /// not every clue fits. CONFORM_SOME is also corrected so that at least one clue fits.
        /// </summary>
        public enum ClueConformType { CONFORM_ALL, CONFORM_NONE, CONFORM_SOME, RANDOM_NOT_ALL }
        /// <summary>
        /// Holds one body entry first, then optional scar, exactly one of hair or hat, then face
        /// object, glasses, facial hair and earring, in that order.
        /// </summary>
        public List<LineupSuspect.SuspectElements> suspect_elements;
        public bool male, has_scar, has_hair, has_hat, has_face_object, has_glasses, has_facial_hair;
        public bool has_earing;
        public int age;

        //Indexes on language keys
        public int first_name_index, second_name_index;
        /// <summary>
        /// Index into SuspectClueHelper's height strings; LineupSuspect also uses it to shift and
        /// scale the figure.
        /// </summary>
        public int height_index;

        /// <summary>
        /// _clues must not be null, since All and Any are called on it. With an empty list and
        /// CONFORM_SOME or RANDOM_NOT_ALL, All is true and Any is false, so the error below is
        /// logged and the random values stay.
        /// </summary>
        public LineupSuspectInfo(System.Random _rng, List<LineupClue> _clues, ClueConformType _conform)
        {
            if (_conform == ClueConformType.CONFORM_NONE)
            {
                // here we create a random suspect that will not conform to any of the given clues
                // we get all the data we can via the clues given to us
                // next we create a random value for the creation of the case, we do not create any RANDOM_NOT_ALL clues
                male = !SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.GENDER, _rng, ClueConformType.CONFORM_ALL);
                // Each flag uses the CONFORM_ALL lookup and negates it: a clue saying the suspect
                // has hair gives has_hair false. With no clue on that element, the negated coin
                // flip is still random.
                has_hair = !SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.HAIR_OR_HAT, _rng, ClueConformType.CONFORM_ALL);
                has_glasses = !SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.GLASSES, _rng, ClueConformType.CONFORM_ALL);
                has_facial_hair = !SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.FACIAL_HAIR, _rng, ClueConformType.CONFORM_ALL);
                has_earing = !SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.EARING, _rng, ClueConformType.CONFORM_ALL);
                
                // if we find any clues with negating clues
                age = SuspectClueHelper.getNoneConformingData(_clues, ClueElementTypes.AGE, _rng, new MinMaxInt(21, 46));
                // Age and height are numbers, so negation does not work for them. Each clue is
                // asked for a value that contradicts it, and the first one returned is used.
                // Otherwise a value is drawn from the range.
                height_index = SuspectClueHelper.getNoneConformingData(_clues, ClueElementTypes.HEIGHT, _rng, new MinMaxInt(0, 12));

                (first_name_index, second_name_index) = SuspectClueHelper.getNameDataFromClueOrRandom(_clues, _rng, male, ClueConformType.RANDOM_NOT_ALL);
            }
            else
            {
                // we get all data the same way as the above conform all
                male = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.GENDER, _rng, _conform);
                // For CONFORM_ALL the first clue with data on each element decides, and the rest
                // fall back to _rng. For CONFORM_SOME and RANDOM_NOT_ALL the helper skips the
                // clues and returns random values.
                has_hair = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.HAIR_OR_HAT, _rng, _conform);
                has_glasses = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.GLASSES, _rng, _conform);
                has_facial_hair = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.FACIAL_HAIR, _rng, _conform);
                has_earing = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.EARING, _rng, _conform);
                age = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.AGE, _rng, new MinMaxInt(21, 46), _conform);
                // After the names are set, a random suspect that happens to fit every clue has one
                // clue forced false. Any stops at the first clue whose forceError returns true. A
                // CONFORM_SOME suspect fitting none has one clue forced true in the same way.
                height_index = SuspectClueHelper.getDataFromClueOrRandom(_clues, ClueElementTypes.HEIGHT, _rng, new MinMaxInt(0, 12), _conform);
                (first_name_index, second_name_index) = SuspectClueHelper.getNameDataFromClueOrRandom(_clues, _rng, male, _conform);

                // if we have clues not conforming
                if (_conform.equalToAny(ClueConformType.CONFORM_SOME, ClueConformType.RANDOM_NOT_ALL) && _clues.All(_c => _c.conforms(this)))
                {
                    // we find any clue that has wrong values and force that clue to be wrong
                    // after a clue is forced to be wrong we then create the order value randomly as normal for CONFORM_SOME and RANDOM_NOT_ALL
                    if (!_clues.Any(_c => _c.forceError(this, _rng)))
                        Debug.LogError("No clue could be forced as wrong! This isnt supposed to be able to happen...");
                }
                else if (_conform == ClueConformType.CONFORM_SOME && _clues.All(_c => !_c.conforms(this)))
                {
                    // if we have a CONFORM_SOME and all clues dont conform, we force a clue in the clue list to be true
                    // impossible to force null or random not all
                    if (!_clues.Any(_c => _c.forceTruth(this, _rng)))
                        Debug.LogWarning("No clue could be forced as true! How? This should be impossible...");
                }
            }

            // random, clues cannot effect
            has_scar = _rng.Next(0, 2) == 1;
            // No clue type covers scars or face objects. Next(0, 2) returns 0 or 1, so each is a
            // coin flip.
            has_face_object = _rng.Next(0, 2) == 1;
            
            // logical from previous values
            has_hat = !has_hair;

            // has_hat was just derived from has_hair after any forcing, so it follows what the
            // clues finally left. The element list is rebuilt from scratch.
            suspect_elements = new List<LineupSuspect.SuspectElements>();
            // Every draw here uses the same _rng after the attribute draws, so moving steps
            // changes which suspect a given generator state yields.
            createTrueSuspectElements(_rng);
        }

        /// <summary>
        /// Turns the flags into concrete sprite variants. male picks the MALE_ or FEMALE_ value of
        /// the same slot, and each optional part is added only when its flag is set.
        /// </summary>
        private void createTrueSuspectElements(System.Random _rng)
        {
            // Next(0, 3) yields 0, 1 or 2. For example, 2 with male false adds FEMALE_BODY_3.
            switch (_rng.Next(0, 3))
            {
                case 0: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_BODY_1 : LineupSuspect.SuspectElements.FEMALE_BODY_1); break;
                case 1: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_BODY_2 : LineupSuspect.SuspectElements.FEMALE_BODY_2); break;
                case 2: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_BODY_3 : LineupSuspect.SuspectElements.FEMALE_BODY_3); break;
            }

            if (has_scar)
            {
                // Four scar variants, one draw of 0 to 3; it is used only when has_scar is set.
                switch (_rng.Next(0, 4))
                {
                    case 0: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_SCAR_1 : LineupSuspect.SuspectElements.FEMALE_SCAR_1); break;
                    case 1: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_SCAR_2 : LineupSuspect.SuspectElements.FEMALE_SCAR_2); break;
                    case 2: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_SCAR_3 : LineupSuspect.SuspectElements.FEMALE_SCAR_3); break;
                    case 3: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_SCAR_4 : LineupSuspect.SuspectElements.FEMALE_SCAR_4); break;
                }
            }

            // Exactly one of the hair or hat branches runs, so every suspect shows either a hair
            // element or a hat element.
            if (has_hair)
            {
                switch (_rng.Next(0, 6))
                {
                    case 0: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAIR_1 : LineupSuspect.SuspectElements.FEMALE_HAIR_1); break;
                    case 1: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAIR_2 : LineupSuspect.SuspectElements.FEMALE_HAIR_2); break;
                    case 2: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAIR_3 : LineupSuspect.SuspectElements.FEMALE_HAIR_3); break;
                    case 3: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAIR_4 : LineupSuspect.SuspectElements.FEMALE_HAIR_4); break;
                    case 4: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAIR_5 : LineupSuspect.SuspectElements.FEMALE_HAIR_5); break;
                    case 5: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAIR_6 : LineupSuspect.SuspectElements.FEMALE_HAIR_6); break;
                }
            }
            else
            {
                switch (_rng.Next(0, 3))
                {
                    case 0: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAT_1 : LineupSuspect.SuspectElements.FEMALE_HAT_1); break;
                    case 1: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAT_2 : LineupSuspect.SuspectElements.FEMALE_HAT_2); break;
                    case 2: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_HAT_3 : LineupSuspect.SuspectElements.FEMALE_HAT_3); break;
                }
            }

            // Five face-object variants, picked with Next(0, 5).
            if (has_face_object)
            {
                switch (_rng.Next(0, 5))
                {
                    case 0: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_FACE_1 : LineupSuspect.SuspectElements.FEMALE_FACE_1); break;
                    case 1: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_FACE_2 : LineupSuspect.SuspectElements.FEMALE_FACE_2); break;
                    case 2: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_FACE_3 : LineupSuspect.SuspectElements.FEMALE_FACE_3); break;
                    case 3: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_FACE_4 : LineupSuspect.SuspectElements.FEMALE_FACE_4); break;
                    case 4: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_FACE_5 : LineupSuspect.SuspectElements.FEMALE_FACE_5); break;
                }
            }

            if (has_glasses)
            {
                switch (_rng.Next(0, 2))
                {
                    case 0: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_GLASSES_1 : LineupSuspect.SuspectElements.FEMALE_GLASSES_1); break;
                    case 1: suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_GLASSES_2 : LineupSuspect.SuspectElements.FEMALE_GLASSES_2); break;
                }
            }

            // SuspectElements has only MALE_FACE_HAIR values, so no male check is made here.
            if (has_facial_hair)
            {
                switch (_rng.Next(0, 4))
                {
                    case 0: suspect_elements.Add(LineupSuspect.SuspectElements.MALE_FACE_HAIR_1); break;
                    case 1: suspect_elements.Add(LineupSuspect.SuspectElements.MALE_FACE_HAIR_2); break;
                    case 2: suspect_elements.Add(LineupSuspect.SuspectElements.MALE_FACE_HAIR_3); break;
                    case 3: suspect_elements.Add(LineupSuspect.SuspectElements.MALE_FACE_HAIR_4); break;
                }
            }

            // There is one earring variant, so no random draw is used here.
            if (has_earing)
            {
                suspect_elements.Add(male ? LineupSuspect.SuspectElements.MALE_EAR_1 : LineupSuspect.SuspectElements.FEMALE_EAR_1);
            }
        }
    }
}
