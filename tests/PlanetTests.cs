using UnityEngine;
using Xunit;

public class PlanetTests : GameTest
{
	[Fact]
	public void CountdownGivesControlAndTheShipFlies()
	{
		Start("Planet1");
		Assert.False(Get<ShipStats>("Player Ship").isTargetable);
		Run("wait 4");
		Assert.True(Get<ShipStats>("Player Ship").isTargetable);
		Assert.False(Find("Countdown"));
		Vector3 before = Find("Player Ship").transform.position;
		Run("down D", "wait 1", "up D");
		Vector3 after = Find("Player Ship").transform.position;
		Assert.True(after.x > before.x + 2, "the ship moved right");
		Assert.Equal(Find("Player Ship").transform.position, Find("Main Camera").transform.position - new Vector3(0, 0, Find("Main Camera").transform.position.z));
		NoErrors();
	}
}
