/*
 * This file gives every test a fresh start. It quits the stub application, sets a comma-decimal
 * culture for anything parsed or formatted with the current culture, zeroes three static
 * CarEngineScript fields and loads the level. Parallel runs are off because engine, time and input
 * state are static.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game {
	public static void Load(int level, string moveMode = "Calculate") {
		Application.Quit();
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		foreach (string field in new[] { "carSpeed", "HORI", "VERTI" })
			typeof(CarEngineScript).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
		Scenes.moveMode = moveMode;
		Scenes.Register();
		Application.LoadLevel(level);
	}

	public static T Find<T>(string name) where T : Component => GameObject.Find(name)?.GetComponent<T>();
}
