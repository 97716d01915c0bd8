/*
 * Shared static state: an effects clip enum and a list of audio objects.
 */
using System.Collections.Generic;

public static class GGval
{
	public enum EEffectsClips { NONE }

	public static List<AudioObject> audioObjects = new List<AudioObject>();
}
