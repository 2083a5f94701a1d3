/*
 * Checks three plain scenes: the splash sound playing at start, the card layout in scene 4, and
 * where taps leave drips in scene 5.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests {
	[Fact]
	public void SplashPlaysItsSound () {
		Play.Start ();
		Assert.True (Play.Get ("Splash").GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void CardsComeTwiceShuffledFourARow () {
		Play.Start ();
		Play.Do ("load 4");
		var cards = Engine.objects.Where (g => g.name.StartsWith ("Card")).ToList ();
		Assert.Equal (8, cards.Count);
		// Each card name appears exactly twice.
		Assert.All (cards.GroupBy (c => c.name), g => Assert.Equal (2, g.Count ()));
		// Cards come in rows of four, at y 3 and then y -1, with x starting at -4 and stepping by
		// 3.
		Assert.Equal (new[] { 3f, 3, 3, 3, -1, -1, -1, -1 }, cards.Select (c => c.transform.position.y));
		Assert.Equal (new[] { -4f, -1, 2, 5 }, cards.Take (4).Select (c => c.transform.position.x));
	}

	[Fact]
	public void EachTapLeavesADripAtThePointer () {
		Play.Start ();
		Play.Do ("load 5", "tap 512 384", "tap 896 384");
		var drips = Engine.objects.Where (g => g.name == "Drip(Clone)").Select (g => g.transform.position.ToString ());
		// A tap at screen (512, 384) lands at world 0 and one at (896, 384) at world x 5, so 384
		// pixels make 5 units.
		Assert.Equal (new[] { "(0.00, 0.00, 0.00)", "(5.00, 0.00, 0.00)" }, drips);
	}
}
