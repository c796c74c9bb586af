/*
 * Adds nothing to QuickViewComponent; all behaviour comes from the base class.
 */
using UnityEngine;

public class QuickViewTile : QuickViewComponent
{

}
