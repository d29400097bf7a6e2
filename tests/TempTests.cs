using System.Linq;
using UnityEngine;
using Xunit;

public class TempTests
{
	/// <summary>The transition percentages Temp prints for the repeating A B A A A B input.</summary>
	[Fact]
	public void PrintsTransitionPercentages()
	{
		new Host("lab:Temp").Play(6);
		string[] lines = Engine.log.Where(l => l.Contains("*(")).ToArray();
		Assert.Equal(6, lines.Length);
		// After A B A A the symbol A has gone on once to B and once to A: 1 and 1 normalise to 0.707.
		Assert.Equal("[4] B*(A,100)&(A*(B,70)(A,70),100)", lines[3]);
		// After the fifth symbol A has gone to B once and to A twice: 1/sqrt(5) and 2/sqrt(5).
		Assert.Equal("[5] A*(B,70)(A,70)&(A*(B,44)(A,89),100)", lines[4]);
	}
}
