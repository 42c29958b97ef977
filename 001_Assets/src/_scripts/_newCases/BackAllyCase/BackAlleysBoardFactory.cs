/*
 * Declares only a protected pouch field for derived classes.
 */
using UnityEngine;

using GaldeRex.Extensions;
using GaldeRex.Extensions.Random;

public class BackAlleysBoardFactory
{
    // -- PROPERTIES & FIELDS --
    protected BackAlleysPouch pouch;
}
