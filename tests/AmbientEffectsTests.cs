using System.Linq;
using UnityEngine;
using Xunit;

// Ambient effects: the scene's birds, beach waves, lake ripples and sparkles, in a game
// played from the start.
[Collection("Engine")]
public class AmbientEffectsTests
{
	[Fact]
	public void BirdsCircleWavesLapRipplesSwingAndSparklesPulseOnTheScenesObjects()
	{
		PlayerBehaviourScript pbs = Play.NewGame();
		BirdControl[] birds = Object.FindObjectsOfType<BirdControl>();
		BeachWaveEffect[] waves = Object.FindObjectsOfType<BeachWaveEffect>();
		LakeRipple[] ripples = Object.FindObjectsOfType<LakeRipple>();
		SparkleControl[] sparkles = Object.FindObjectsOfType<SparkleControl>();
		Assert.True(birds.Length >= 2 && sparkles.Length >= 2);
		// The waves lap out of step; the lakes both ripple.
		Assert.True(waves.Length >= 2);
		Assert.Equal(waves.Length, waves.Select(w => w.waveOffset).Distinct().Count());
		Assert.Equal(new[] { pbs.generatedTown.lake1Pos.x, pbs.generatedTown.lake2Pos.x }, ripples.Select(r => r.transform.position.x).OrderBy(x => x));

		Vector3[] birdStart = birds.Select(b => b.transform.position).ToArray();
		float[] biggest = new float[sparkles.Length];
		// 288 frames: a bird's full turn at 1.25 degrees a frame.
		for (int frame = 0; frame < 288; frame++)
		{
			Vector3[] bird = birds.Select(b => b.transform.position).ToArray();
			float[] yaw = birds.Select(b => b.transform.eulerAngles.y).ToArray();
			Vector3[] wave = waves.Select(w => w.transform.position).ToArray();
			Vector3[] ripple = ripples.Select(r => r.transform.localScale).ToArray();
			Play.Frames(1);
			for (int i = 0; i < birds.Length; i++)
			{
				Assert.Equal(0.5f, Vector3.Distance(bird[i], birds[i].transform.position), 3);
				Assert.Equal(1.25f, Mathf.DeltaAngle(yaw[i], birds[i].transform.eulerAngles.y), 3);
			}
			for (int i = 0; i < waves.Length; i++)
			{
				Vector3 p = waves[i].transform.position;
				Assert.True(p != wave[i] && p.x > -250f && p.x < -208f && p.z > 34f && p.z < 97f, "wave at " + p);
			}
			for (int i = 0; i < ripples.Length; i++)
				Assert.True(ripples[i].transform.localScale != ripple[i]);
			for (int i = 0; i < sparkles.Length; i++)
				biggest[i] = Mathf.Max(biggest[i], sparkles[i].transform.localScale.x);
		}
		// Round the circle, over the town, each bird is back where it started.
		for (int i = 0; i < birds.Length; i++)
			Assert.True(Vector3.Distance(birdStart[i], birds[i].transform.position) < 0.1f && birdStart[i].y > 10f && birdStart[i].z < -42f);
		// Each sparkle has pulsed up to its full size.
		Assert.All(biggest, b => Assert.InRange(b, 0.99f, 1f));
		Assert.Empty(EngineHost.Exceptions);
	}
}
