/*
 * xUnit tests for Npc that build booths and NPCs as the game does and drive them with
 * Engine.Frame: a step sets Npc.currTime, calls StepForward or StepBack, and runs frames until no
 * NPC moves, then position, animator state and infection are checked. Behaviours from earlier
 * tests stay in the engine's list and keep getting frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Npc.currTime and the engine's behaviours are static and shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NpcTests
{
    //booths 100 apart on x, each adjacent to the next; the last is adjacent to itself
    static Booth[] Booths(int count)
    {
        Booth[] booths = new Booth[count];
        for (int i = 0; i < count; i++)
        {
            booths[i] = new GameObject().AddComponent<Booth>();
            booths[i].transform.position = new Vector3(100 * i, 0);
        }
        for (int i = 0; i < count; i++)
            booths[i].adjacentBooths = new[] { booths[System.Math.Min(i + 1, count - 1)] };
        return booths;
    }

    //as the game does: a GameObject with an Animator and an Npc, InitNpc, then a frame for Start
    static Npc MakeNpc(bool infected, int days, Booth entry, Sprite sprite = null)
    {
        GameObject gameObject = new GameObject();
        gameObject.AddComponent<Animator>();
        Npc npc = gameObject.AddComponent<Npc>();
        // Reset because a previous test may have left the shared day later.
        Npc.currTime = 0;
        npc.InitNpc("Ada", "Likes booths", infected, days, entry, sprite);
        Engine.Frame();
        return npc;
    }

    static void Step(int day, bool forward, params Npc[] npcs)
    {
        Npc.currTime = day;
        foreach (Npc npc in npcs)
            if (forward) npc.StepForward(); else npc.StepBack();
        // The do-while runs at least one frame, then keeps going while any given NPC has isMoveing
        // set.
        do Engine.Frame(); while (npcs.Any(npc => npc.isMoveing));
    }

    static string State(Npc npc) => npc.gameObject.GetComponent<Animator>().state;

    static void AssertNear(Booth booth, Npc npc)
    {
        Assert.Contains(npc, booth.npcs);
        // Standing at a booth means x within 5 below to 4 above the booth's x and y exactly 1.5.
        Assert.InRange(npc.CurrentPosi.position.x - booth.transform.position.x, -5, 4);
        Assert.Equal(1.5f, npc.CurrentPosi.position.y);
    }

    [Fact]
    public void InitNpcAndStartSetUpAnNpc()
    {
        Booth[] booths = Booths(3);
        Sprite sprite = new Sprite();
        Npc npc = MakeNpc(true, 4, booths[0], sprite);

        Assert.Equal(("Ada", "Likes booths", sprite), (npc.Name, npc.Bio, npc.Image));
        Assert.Equal(("Idle", "Npc"), (State(npc), npc.gameObject.tag));
        Assert.All(npc.Infected, Assert.True);
        // Passes when some period from 1 to 4 makes DTK true on exactly the days divisible by it;
        // period 1 means every day is true.
        Assert.Contains(Enumerable.Range(1, 4), period => npc.DTK.Select((kiss, day) => kiss == (day % period == 0)).All(x => x));
        for (int day = 0; day < 4; day++)
        {
            Step(day, true, npc);
            // The clamped links make days 0, 1, 2, 3 end at booths 0, 1, 2, 2.
            AssertNear(booths[System.Math.Min(day, 2)], npc);
        }
    }

    [Fact]
    public void StepForwardWalksTwoHundredFramesFacingTheWay()
    {
        Booth[] booths = Booths(2);
        booths[1].adjacentBooths = new[] { booths[0] };
        Npc npc = MakeNpc(false, 4, booths[0]);
        Step(0, true, npc);

        foreach (int day in new[] { 1, 2, 3 })
        {
            Npc.currTime = day;
            npc.StepForward();
            Assert.Equal("Walk", State(npc));
            // A rotation y of 1 is a half turn about the y axis (sin of 90°); day 2 walks left to
            // booth 0 and expects it, while days 1 and 3 walk right and expect 0.
            Assert.Equal(day % 2 == 0 ? 1 : 0, npc.CurrentPosi.rotation.y); //left turns round, right turns back
            // 199 frames leave the NPC still moving and the 200th ends the walk, which pins its
            // length to exactly 200 frames.
            for (int frame = 0; frame < 199; frame++)
                Engine.Frame();
            Assert.True(npc.isMoveing);
            Engine.Frame();
            Assert.False(npc.isMoveing);
            AssertNear(booths[day % 2], npc);
        }
    }

    [Fact]
    public void KissOnArrivalPassesTheInfection()
    {
        Booth booth = Booths(1)[0];
        Npc sender = MakeNpc(true, 1, booth), receiver = MakeNpc(false, 1, booth);
        receiver.infectionChance = 1;
        Step(0, true, sender, receiver);

        Assert.Equal(("Kiss", "Kiss"), (State(sender), State(receiver)));
        Assert.Equal(sender.CurrentPosi.position + new Vector3(1.25f, 0), receiver.CurrentPosi.position);
        Assert.True(receiver.CurrentlyInfected);
        Assert.False(sender.DTK[0] || receiver.DTK[0]);
    }

    [Theory]
    [InlineData(false, 1f, 0f, true)] //the receiver infects the sender with the sender's chance
    [InlineData(false, 0f, 1f, false)]
    [InlineData(true, 1f, 0f, false)] //the sender infects the receiver with the receiver's chance
    public void KissInfectsWithTheReceiversChance(bool senderInfected, float senderChance, float receiverChance, bool infects)
    {
        Booth booth = Booths(1)[0];
        // The receiver always starts opposite to the sender, so only one of them can catch it, and
        // the cases show the chance that counts is the healthy NPC's own.
        Npc sender = MakeNpc(senderInfected, 1, booth), receiver = MakeNpc(!senderInfected, 1, booth);
        (sender.infectionChance, receiver.infectionChance) = (senderChance, receiverChance);
        Step(0, true, sender, receiver);

        Assert.Equal(infects, (senderInfected ? receiver : sender).CurrentlyInfected);
    }

    [Fact]
    public void NoKissWithoutPartnerOrOffTheKissDay()
    {
        Npc alone = MakeNpc(false, 1, Booths(1)[0]);
        Step(0, true, alone);
        Assert.Equal("Idle", State(alone));

        Booth booth = Booths(1)[0];
        Npc infected = MakeNpc(true, 1, booth), other = MakeNpc(false, 1, booth);
        other.infectionChance = 1;
        // Clearing day 0 in both DTK arrays means no kiss, even with a certain infection chance.
        infected.DTK[0] = other.DTK[0] = false;
        Step(0, true, infected, other);
        Assert.Equal(("Idle", "Idle"), (State(infected), State(other)));
        Assert.False(other.CurrentlyInfected);
    }

    [Fact]
    public void StepBackWalksBackWithoutAKiss()
    {
        Booth booth = Booths(1)[0];
        Npc infected = MakeNpc(true, 2, booth), other = MakeNpc(false, 2, booth);
        other.infectionChance = 1;
        // Walking back from day 1 to day 0 with infectionChance 1 leaves other healthy, so the way
        // back gives no kiss.
        Step(1, true, infected, other);
        Step(0, false, infected, other);

        Assert.Equal(("Idle", "Idle"), (State(infected), State(other)));
        AssertNear(booth, other);
        Assert.False(other.CurrentlyInfected);
    }

    [Fact]
    public void VaccineCuresFromTodayAndStopsInfection()
    {
        Booth booth = Booths(1)[0];
        Npc npc = MakeNpc(true, 2, booth), infected = MakeNpc(true, 2, booth);
        Step(0, true, npc, infected);
        Npc.currTime = 1;
        npc.infectionChance = 1;
        // Vaccinated on day 1, then kissed by an infected NPC that day with a certain chance, the
        // NPC keeps day 0 infected yet stays healthy on day 1.
        npc.ReceiveVaccine();
        npc.DTK[1] = infected.DTK[1] = true;
        Step(1, true, npc, infected);

        Assert.Equal("Kiss", State(npc));
        Assert.Equal(new[] { true, false }, npc.Infected);
    }

    [Fact]
    public void PlayerSeesInfectionFlagAndPositionAndIdles()
    {
        Booth booth = Booths(1)[0];
        Npc npc = MakeNpc(false, 2, booth);
        Npc.currTime = 1;
        npc.Contract(true);
        npc.Flag = true;
        npc.StepForward();
        // Idle comes while the walk is still under way; the animator shows Idle at once, but
        // frames still run until isMoveing clears.
        npc.Idle();
        Assert.Equal("Idle", State(npc));
        while (npc.isMoveing)
            Engine.Frame();

        Assert.True(npc.CurrentlyInfected && npc.Flag);
        AssertNear(booth, npc);
        // CurrentlyInfected follows currTime: true on day 1 after Contract, false on day 0.
        Npc.currTime = 0;
        Assert.False(npc.CurrentlyInfected);
    }
}
