using System.Diagnostics;

/// <summary>Times a stretch of work from construction or the last reset().</summary>
public class PerfCounter {

	private Stopwatch stopwatch = Stopwatch.StartNew();

	public void reset(){
		stopwatch.Restart();
	}
}
