using UnityEngine;
using Xunit;

// Job 35 (ambient effects), stepped through the engine stand-in's player loop.
[Collection("Engine")]
public class AmbientEffectsTests
{
	public AmbientEffectsTests()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void BeachWaveLapsAlongItsPhase()
	{
		BeachWaveEffect wave = new GameObject("Wave").AddComponent<BeachWaveEffect>();

		EngineHost.Step();
		Assert.Equal(31f, wave.transform.localPosition.x, 3);
		Assert.Equal(-33f, wave.transform.localPosition.z, 3);

		// 30 degrees a second at 30 frames a second: 90 frames later the phase is at 90 degrees.
		EngineHost.Run(90);
		Assert.Equal(29f, wave.transform.localPosition.x, 3);
		Assert.Equal(0.6f, wave.transform.localPosition.y, 3);
		Assert.Equal(-31f, wave.transform.localPosition.z, 3);
	}

	[Fact]
	public void SparklePulsesAndTurnsThenRests()
	{
		SparkleControl sparkle = new GameObject("Sparkle").AddComponent<SparkleControl>();
		float biggest = 0f;
		int turningFrames = 0;
		float lastZ = sparkle.transform.eulerAngles.z;
		for (int frame = 0; frame < 300; frame++)
		{
			EngineHost.Step();
			biggest = Mathf.Max(biggest, sparkle.transform.localScale.x);
			if (Mathf.Abs(Mathf.DeltaAngle(lastZ, sparkle.transform.eulerAngles.z) - 1f) < 0.01f) turningFrames++;
			lastZ = sparkle.transform.eulerAngles.z;
		}
		// A pulse rises to full size and each pulsing frame turns the sparkle by one degree.
		Assert.InRange(biggest, 0.99f, 1f);
		Assert.True(turningFrames >= 90);
		Assert.True(turningFrames < 300);
	}
}
