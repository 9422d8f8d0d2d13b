/*
 * Checks ModuleExtinguisher against the stub game. Its actions and its Toggle event should set
 * Activated and rename the Toggle button, and each update should cool hot engine parts and take
 * agent from its own part. The spray engine module should light, and later shut down and be
 * hidden. The constructor builds a fresh vessel for each test, with an engine part at 1950 K and a
 * 0.5 t extinguisher part holding 100 units of agent. It also sets the frame to 0.5 s and the
 * clock to 100 s. Each test then drives actions or OnUpdate and reads temperatures, agent and
 * spray flags.
 */
using ExtinguisherMod;
using UnityEngine;
using Xunit;

// One class, so that the tests, which set the static Time and Planetarium, never run in parallel.
public class ModuleExtinguisherTests
{
    readonly Vessel vessel = new Vessel();
    readonly Part engine = new Part { temperature = 1950, maxTemp = 2000, mass = 2f };
    readonly Part extinguisherPart = new Part { temperature = 300, maxTemp = 2000, mass = 0.5f };
    /// <summary>
    /// This module has no part or vessel until the constructor wires it to the extinguisher part.
    /// </summary>
    readonly ModuleEngines spray = new ModuleEngines();
    readonly ModuleExtinguisher extinguisher = new ModuleExtinguisher { TempDecrease = 40f, ExtinguishingAgentCostPerTempPerMass = 0.25f };
    readonly PartResource agent = new PartResource { info = new PartResourceDefinition { name = "SolidFuel" }, amount = 100 };

    // Per frame: 40 K/s x 0.5 s = 20 K cooled, costing 0.25 x 20 x 2 t = 10 agent.
    public ModuleExtinguisherTests()
    {
        vessel.parts.AddRange(new[] { engine, extinguisherPart });
        engine.Modules.Add(new ModuleEngines { part = engine, vessel = vessel });
        spray.part = extinguisher.part = extinguisherPart;
        spray.vessel = extinguisher.vessel = vessel;
        extinguisherPart.Modules.AddRange(new PartModule[] { spray, extinguisher });
        extinguisherPart.Resources.Add(agent);
        Time.deltaTime = 0.5f;
        Planetarium.UniversalTime = 100;
    }

    /// <summary>
    /// The Toggle event's button reads Deactivate while the extinguisher is on and Activate while
    /// it is off.
    /// </summary>
    string Button => extinguisher.Events["Toggle"].guiName;

    [Fact]
    public void ActivateActionSwitchesOn()
    {
        extinguisher.ActivateExtinguisher(new KSPActionParam());

        Assert.True(extinguisher.Activated);
        Assert.Equal("Deactivate", Button);
    }

    [Fact]
    public void DeactivateActionSwitchesOff()
    {
        extinguisher.ActivateExtinguisher(new KSPActionParam());
        extinguisher.DeactivateExtinguisher(new KSPActionParam());

        Assert.False(extinguisher.Activated);
        Assert.Equal("Activate", Button);
    }

    [Fact]
    public void ToggleButtonAndActionFlipIt()
    {
        extinguisher.Toggle();
        Assert.True(extinguisher.Activated);
        Assert.Equal("Deactivate", Button);

        extinguisher.ToggleExtinguisher(new KSPActionParam());
        Assert.False(extinguisher.Activated);
        Assert.Equal("Activate", Button);
    }

    [Fact]
    public void CoolsHotEnginePartsAndPaysWithTheAgent()
    {
        extinguisher.ActivateExtinguisher(new KSPActionParam());

        extinguisher.OnUpdate();
        // One frame takes 1950 K down to 1930 K and costs 10 of the 100 units of agent.
        Assert.Equal(1930, engine.temperature, 3);
        Assert.Equal(90, agent.amount, 3);
        Assert.Equal("Deactivate", Button);
    }

    [Fact]
    public void TooLittleAgentCoolsByItsShareAndRunsOut()
    {
        // A full frame needs 10 agent, so 2.5 pays for a quarter of the 20 K. That gives 1950 − 5
        // = 1945 K, with the agent used up.
        agent.amount = 2.5;
        extinguisher.ActivateExtinguisher(new KSPActionParam());

        extinguisher.OnUpdate();

        Assert.Equal(1945, engine.temperature, 3);
        Assert.Equal(0, agent.amount);
        Assert.True(spray.engineShutdown); // no full cooling, no spray
    }

    [Theory]
    [InlineData("below threshold")]
    [InlineData("off")]
    [InlineData("no engine module")]
    [InlineData("no agent of that name")]
    public void CoolsNothing(string situation)
    {
        if (situation != "off")
            extinguisher.ActivateExtinguisher(new KSPActionParam());
        if (situation == "below threshold")
            engine.temperature = engine.maxTemp - extinguisher.ThresholdUnderMaxTemp;
        if (situation == "no engine module")
            engine.Modules.Clear();
        if (situation == "no agent of that name")
            extinguisher.ExtinguishingAgentName = "LiquidFuel";
        double before = engine.temperature;

        extinguisher.OnUpdate();

        Assert.Equal(before, engine.temperature);
        Assert.Equal(100, agent.amount);
        // The button follows Activated even when nothing was cooled.
        Assert.Equal(situation == "off" ? "Activate" : "Deactivate", Button);
    }

    [Fact]
    public void SpraysForOneSecondAfterTheLastFullCooling()
    {
        extinguisher.ActivateExtinguisher(new KSPActionParam());
        extinguisher.OnUpdate();
        Assert.True(spray.EngineIgnited);
        Assert.False(spray.engineShutdown);
        // A single full cooling lights the spray at full throttle.
        Assert.Equal(1f, spray.currentThrottle);

        extinguisher.DeactivateExtinguisher(new KSPActionParam());
        // At 0.9 s after the last full cooling at time 100, the spray keeps going even though the
        // extinguisher is now off.
        Planetarium.UniversalTime = 100.9;
        extinguisher.OnUpdate();
        Assert.False(spray.engineShutdown);

        // At exactly one second it stops. The throttle drops to 0, and every button and field of
        // the spray module is hidden from the GUI.
        Planetarium.UniversalTime = 101;
        extinguisher.OnUpdate();
        Assert.True(spray.engineShutdown);
        Assert.Equal(0f, spray.currentThrottle);
        Assert.All(spray.Events.Values, e => Assert.False(e.guiActive));
        Assert.All(spray.Fields.Values, f => Assert.False(f.guiActive));
    }
}
