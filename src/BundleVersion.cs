/*
 * Holds the bundle version as one read-only static string.
 */
using UnityEngine;

public static class BundleVersion {
	public static readonly string version = "0.7.15.10";
}
