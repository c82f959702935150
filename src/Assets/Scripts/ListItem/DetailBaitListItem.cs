/*
 * Adds nothing to BaitListItem; it is a separate component type.
 */
using UnityEngine;

public class DetailBaitListItem : BaitListItem
{

}
