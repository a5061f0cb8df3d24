/*
 * Drives the radio scene through simulated time and key-up events, checking its song title,
 * artist, cover and spectrum bars. Title and Peak find scene objects by name, so each test loads
 * level 1 first and then advances time with Program.Play.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RadioTests {
	static string Title() => Game.Find<TextMesh>("SongTitle").text;

	static int Peak() {
		float[] bars = Enumerable.Range(0, 13).Select(i => Game.Find<Transform>("Bar" + i).localScale.y).ToArray();
		// Returns -1 when all 13 bars have zero height, so -1 means the spectrum lies flat;
		// otherwise it gives the index of the first tallest bar.
		return bars.Max() == 0 ? -1 : Array.IndexOf(bars, bars.Max());
	}

	[Fact]
	public void RadioLoadsThenPlaysTheSongsInTurn() {
		Game.Load(1);
		Program.Play(0.1f);
		Assert.Equal("LOADING...", Title());
		Assert.True(Game.Find<Renderer>("Disk").enabled);
		Assert.False(Game.Find<Renderer>("AlbumArt").enabled);
		Program.Play(1.5f);
		Assert.Equal("High Whine", Title());
		Assert.Equal("Oscillator", Game.Find<TextMesh>("SongArtist").text);
		Assert.Equal("Cover2", Game.Find<Renderer>("AlbumArt").material.mainTexture.name);
		Input.keysUp.Add(KeyCode.T);
		Program.Play(1.6f);
		Assert.Equal("Low Hum", Title());
		Program.Play(4.5f);
		Assert.Equal("Middle Tone", Title());
		Input.keysUp.Add(KeyCode.Joystick1Button3);
		Program.Play(4);
		Assert.Equal("Middle Tone", Title());
		Input.keysUp.Add(KeyCode.Joystick1Button3);
		Program.Play(1.6f);
		Assert.Equal("High Whine", Title());
	}

	[Fact]
	public void SpectrumBarsFollowTheSongAndLieFlatWhileLoadingOrOff() {
		Game.Load(1);
		Program.Play(1);
		Assert.Equal(-1, Peak());
		Program.Play(1);
		Assert.Equal(11, Peak());
		Input.keysUp.Add(KeyCode.T);
		Program.Play(0.1f);
		Assert.Equal(-1, Peak());
		Program.Play(1.6f);
		Assert.InRange(Peak(), 3, 4);
		Input.keysUp.Add(KeyCode.Joystick1Button3);
		Program.Play(0.1f);
		Assert.Equal(-1, Peak());
	}
}
