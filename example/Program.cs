// The start: does Unity's part and the missing game manager's, on the stand-in of stubs/UnityEngine.
using System;
using System.Linq;
using UnityEngine;

// Builds three booths 20 apart on x, the middle one adjacent to both ends, and four NPCs entering
// at booths 0, 1, 0, 1 with only Ada given true for infected. It then steps every NPC forward
// through the four days and back one, running frames until none moves, and prints where each
// stands.
const int Days = 4;
Booth[] booths = new Booth[3];
for (int i = 0; i < booths.Length; i++)
{
    booths[i] = new GameObject().AddComponent<Booth>();
    booths[i].transform.position = new Vector3(20 * i, 0);
}
booths[0].adjacentBooths = new[] { booths[1] };
booths[1].adjacentBooths = new[] { booths[0], booths[2] };
booths[2].adjacentBooths = new[] { booths[1] };

string[] names = { "Ada", "Ben", "Cleo", "Dev" };
Npc[] npcs = names.Select((name, i) =>
{
    GameObject gameObject = new GameObject();
    gameObject.AddComponent<Animator>();
    Npc npc = gameObject.AddComponent<Npc>();
    npc.InitNpc(name, name + " likes booth " + i % 2, i == 0, Days, booths[i % 2], new Sprite());
    return npc;
}).ToArray();
// One frame so each behaviour's Start, where it has one, runs before the first step.
Engine.Frame(); //Start

void Show(string title)
{
    Console.WriteLine(title);
    foreach (Npc npc in npcs)
    {
        Vector3 p = npc.CurrentPosi.position;
        Console.WriteLine($"  {npc.Name,-5} at ({p.x:0.00}, {p.y:0.00}, {p.z:0.00}) {npc.gameObject.GetComponent<Animator>().state,-5} infected: {npc.CurrentlyInfected}");
    }
}

void Step(int day, bool forward)
{
    Npc.currTime = day;
    foreach (Npc npc in npcs)
        if (forward) npc.StepForward(); else npc.StepBack();
    do Engine.Frame(); while (npcs.Any(npc => npc.isMoveing));
    Show((forward ? "Day " : "Back to day ") + day);
}

for (int day = 0; day < Days; day++)
    Step(day, true);
// With Days at 4 the forward loop ends on day 3, so this walks back to day 2.
Step(Days - 2, false);

npcs[0].ReceiveVaccine();
npcs[1].Flag = true;
Console.WriteLine($"{npcs[0].Name} vaccinated, {npcs[1].Name} flagged");
foreach (Npc npc in npcs)
    Console.WriteLine($"  {npc.Name}: {npc.Bio}; flagged: {npc.Flag}; infected: {npc.CurrentlyInfected}");
