// The start: plays Kerbal Space Program's part with the stand-in in stubs/, driving the real ModuleExtinguisher.
using System;
using ExtinguisherMod;
using UnityEngine;

var vessel = new Vessel();
// The engine starts 100 K under its maxTemp of 2000 K. The loop below runs until it is no hotter
// than ThresholdUnderMaxTemp under that and the spray has stopped.
var engine = new Part { temperature = 1900, maxTemp = 2000, mass = 1.5f };
var extinguisherPart = new Part { temperature = 300, maxTemp = 2000, mass = 0.5f };
// The spray is an engine module on the extinguisher's own part, so its engineShutdown flag tells
// whether it is spraying.
var spray = new ModuleEngines { part = extinguisherPart, vessel = vessel };
var extinguisher = new ModuleExtinguisher { part = extinguisherPart, vessel = vessel };
var agent = new PartResource { info = new PartResourceDefinition { name = "SolidFuel" }, amount = 200 };
vessel.parts.AddRange(new[] { engine, extinguisherPart });
// The engine part also gets an engine module, since the tests expect a part without one to be left
// uncooled.
engine.Modules.Add(new ModuleEngines { part = engine, vessel = vessel });
extinguisherPart.Modules.AddRange(new PartModule[] { spray, extinguisher });
extinguisherPart.Resources.Add(agent);

extinguisher.ActivateExtinguisher(new KSPActionParam());
Time.deltaTime = 0.1f;
Planetarium.UniversalTime = 1000;
bool spraying;
do
{
    // The clock moves on before each update because the tests expect the spray to run for one
    // second of universal time after the last full cooling.
    Planetarium.UniversalTime += Time.deltaTime;
    extinguisher.OnUpdate();
    spraying = !spray.engineShutdown;
    Console.WriteLine($"t = {Planetarium.UniversalTime:F1} s  engine {engine.temperature:F1} K  agent {agent.amount:F1}  " +
        $"button \"{extinguisher.Events["Toggle"].guiName}\"  {(spraying ? "spraying" : "not spraying")}");
}
while (spraying || engine.temperature > engine.maxTemp - extinguisher.ThresholdUnderMaxTemp);
