/*
 * Describes how many addresses a case has and the minimum and maximum count of each role
 * classification (innocent, meddler, underling, traitor) it may contain. Constructors set it from
 * defaults, from forced counts, from explicit ranges, or from a pool of available roles, where
 * each maximum is capped by how many roles of that class the pool holds. setMin only ever raises a
 * minimum and setMax only ever lowers a maximum, so repeated calls keep the strictest value.
 * updateBuilderFromForcedRoles relies on this to make room for roles that must appear, and
 * CaseBuildData reads the summed minimum and the address range to choose a board size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GaldeRex.Extensions.Collections;
using GaldeRex.Generic;
using UnityEngine;

[System.Serializable]
public class CaseRatioBuilderData
{
    /// <summary>
    /// Copies through the range constructor; the classification values are structs, so they are
    /// copied by value.
    /// </summary>
    public CaseRatioBuilderData(CaseRatioBuilderData _data) : this(_data.address_size, _data.innocents, _data.meddlers,
        _data.underlings,
        _data.traitors)
    {
    }

    public MinMaxInt address_size = new MinMaxInt(6, 12);
    public ClassificationRatioData innocents = new ClassificationRatioData(1, 16);
    public ClassificationRatioData meddlers = new ClassificationRatioData(0, 4);
    public ClassificationRatioData underlings = new ClassificationRatioData(1, 4);
    public ClassificationRatioData traitors = new ClassificationRatioData(0, 1);

    public CaseRatioBuilderData(MinMaxInt _address_size, ClassificationRatioData _innocent,
        ClassificationRatioData _meddlers,
        ClassificationRatioData _underlings, ClassificationRatioData _traitors)
    {
        address_size = _address_size;
        innocents = _innocent;
        meddlers = _meddlers;
        underlings = _underlings;
        traitors = _traitors;
    }

    public CaseRatioBuilderData(int _forced_address_size, int _forced_innocent, int _forced_meddlers,
        int _forced_underlings, int _forced_traitors)
    {
        // -1 means no forced size and keeps the default 6-12; any other value fixes both bounds,
        // e.g. 9 gives 9-9.
        address_size = new MinMaxInt(_forced_address_size == -1 ? 6 : _forced_address_size,
            _forced_address_size == -1 ? 12 : _forced_address_size);
        // The forced count goes into each struct's forced field while min and max stay at the
        // defaults; print then shows the forced value instead of the range.
        innocents = new ClassificationRatioData(_forced_innocent, 1, 16);
        meddlers = new ClassificationRatioData(_forced_meddlers, 0, 4);
        underlings = new ClassificationRatioData(_forced_underlings, 1, 4);
        traitors = new ClassificationRatioData(_forced_traitors, 0, 1);
    }

    /// <summary>
    /// Same -1 convention for the address size as the forced-count constructor.
    /// </summary>
    public CaseRatioBuilderData(List<Roles> _available_roles, int _forced_roles = -1) : this(_available_roles,
        _forced_roles == -1
            ? new MinMaxInt(6, 12)
            : new MinMaxInt(_forced_roles, _forced_roles))
    {
    }

    public CaseRatioBuilderData(List<Roles> _available_roles, MinMaxInt _address_size)
    {
        address_size = _address_size;

        // Counts how many of the available roles fall into each classification.
        Dictionary<RoleClassifications, int> class_dict = new Dictionary<RoleClassifications, int>();
        foreach (var role in _available_roles)
        {
            var _class = CaseHelper.getClassificationFromRoleType(role);
            class_dict.increaseOrCreate(_class, 1);
        }

        // A class missing from the pool falls back to the given default, so innocents and
        // underlings still allow 1 and meddlers and traitors allow 0. Example: 3 innocents, 5
        // meddlers and 2 underlings give innocents 1-3, meddlers 0-4, underlings 1-2, traitors
        // 0-0.
        innocents = new ClassificationRatioData(1, class_dict.getOrDefault(RoleClassifications.INNOCENT, 1));
        meddlers = new ClassificationRatioData(0,
            Mathf.Min(class_dict.getOrDefault(RoleClassifications.MEDDLER, 0), 4));
        underlings = new ClassificationRatioData(1,
            Mathf.Min(class_dict.getOrDefault(RoleClassifications.UNDERLING, 1), 4));
        traitors = new ClassificationRatioData(0,
            Mathf.Min(class_dict.getOrDefault(RoleClassifications.TRAITOR, 0), 1));
    }

    /// <summary>
    /// Returns a copy of the struct, so writing to its fields would not change this object; the
    /// setters below assign the fields directly for that reason.
    /// </summary>
    public ClassificationRatioData this[RoleClassifications _class]
    {
        get
        {
            ClassificationRatioData amt;
            switch (_class)
            {
                case RoleClassifications.INNOCENT:
                    amt = innocents;
                    break;
                case RoleClassifications.MEDDLER:
                    amt = meddlers;
                    break;
                case RoleClassifications.UNDERLING:
                    amt = underlings;
                    break;
                case RoleClassifications.TRAITOR:
                    amt = traitors;
                    break;
                default:
                    // Any classification other than the four listed throws.
                    throw new ArgumentException($"No ratio data available for role classification {_class}!");
            }

            return amt;
        }
    }

    public CaseRatioBuilderData setMin(RoleClassifications _class, int _min)
    {
        // so it can be called consecutively (i.e. override a forced)
        if (this[_class].min_wanted >= _min) return this;
        switch (_class)
        {
            case RoleClassifications.INNOCENT:
                innocents.min_wanted = _min;
                // The maximum is lifted to the new minimum if needed, e.g. traitors 0-1 with
                // setMin 2 becomes 2-2.
                innocents.max_allowed = Mathf.Max(_min, innocents.max_allowed);
                break;
            case RoleClassifications.MEDDLER:
                meddlers.min_wanted = _min;
                meddlers.max_allowed = Mathf.Max(_min, meddlers.max_allowed);
                break;
            case RoleClassifications.UNDERLING:
                underlings.min_wanted = _min;
                underlings.max_allowed = Mathf.Max(_min, underlings.max_allowed);
                break;
            case RoleClassifications.TRAITOR:
                traitors.min_wanted = _min;
                traitors.max_allowed = Mathf.Max(_min, traitors.max_allowed);
                break;
        }

        return this;
    }

    public CaseRatioBuilderData setMax(RoleClassifications _class, int _max)
    {
        // so it can be called consecutively (i.e. override a forced)
        if (this[_class].max_allowed <= _max) return this;

        switch (_class)
        {
            case RoleClassifications.INNOCENT:
                innocents.max_allowed = _max;
                break;
            case RoleClassifications.MEDDLER:
                meddlers.max_allowed = _max;
                break;
            case RoleClassifications.UNDERLING:
                underlings.max_allowed = _max;
                break;
            case RoleClassifications.TRAITOR:
                traitors.max_allowed = _max;
                break;
        }

        return this;
    }

    /// <summary>
    /// Pins both bounds to one value, e.g. underlings 1-4 forced to 2 becomes 2-2.
    /// </summary>
    public CaseRatioBuilderData setForced(RoleClassifications _class, int _forced) =>
        setMin(_class, _forced).setMax(_class, _forced);

    /// <summary>
    /// With the default ratios this gives 1+0+0+1 = 2.
    /// </summary>
    public int getMinRatioFromClassifications() =>
        innocents.min_wanted + meddlers.min_wanted + traitors.min_wanted + underlings.min_wanted;

    public bool canHaveClassification(RoleClassifications _class) => this[_class].max_allowed > 0;

    public void updateBuilderFromForcedRoles(List<Roles> _forced, List<Roles> _suspected)
    {
        var forced_counts =
            _forced.Select(_r => CaseHelper.getClassificationFromRoleType(_r)).ToList().countToDictionary();

        // forced need to be included as part of address
        address_size.min = Mathf.Max(address_size.min, _forced.Count);
        if (address_size.min > address_size.max) address_size.max = address_size.min;

        // override base min, need to be forced
        foreach (var classification_pair in forced_counts) setMin(classification_pair.Key, classification_pair.Value);
    }

    /// <summary>
    /// The classification values are structs and are copied; address_size is passed on as it is.
    /// </summary>
    public CaseRatioBuilderData copy() => new CaseRatioBuilderData(address_size, innocents, meddlers, underlings,
        traitors);

    public string print() =>
        $"Innocent: {innocents.print()}\nMeddlers: {meddlers.print()}\nUnderlings: {underlings.print()}\nTraitors: {traitors.print()}";
}

/// <summary>
/// One classification's allowed range; forced is -1 when no count is forced.
/// </summary>
[System.Serializable]
public struct ClassificationRatioData
{
    public int min_wanted;
    public int forced;
    public int max_allowed;

    public string print()
    {
        // Any forced value other than -1 replaces the range in the printed text.
        if (forced != -1) return $"Forced: {forced}";
        return $"Min-Max: {min_wanted}-{max_allowed}";
    }

    public ClassificationRatioData(int _min, int _max)
    {
        min_wanted = _min;
        max_allowed = _max;
        forced = -1;
    }

    public ClassificationRatioData(int _forced, int _min, int _max)
    {
        forced = _forced;
        min_wanted = _min;
        max_allowed = _max;
    }

    /// <summary>
    /// Unlike CaseRatioBuilderData.setMin, this overwrites the minimum even when it is lower, but
    /// still lifts the maximum to match.
    /// </summary>
    public void setMin(int _min)
    {
        min_wanted = _min;
        max_allowed = Mathf.Max(_min, max_allowed);
    }
}
