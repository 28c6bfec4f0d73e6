using System.Collections.Generic;
using UnityEngine;

//a stop on the NPCs' paths; its position is its transform's
public class Booth : MonoBehaviour
{
    public Booth[] adjacentBooths; //the booths an NPC may walk to next
    public List<Npc> npcs = new List<Npc>(); //every NPC that has stepped onto this booth
}
