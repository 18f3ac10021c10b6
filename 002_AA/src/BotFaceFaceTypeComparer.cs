/*
 * Equality comparer for BotFace.FaceType that compares the enum values directly and hashes each
 * one to its underlying integer; BotFace's face table uses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotFaceFaceTypeComparer : IEqualityComparer<BotFace.FaceType> {
  public static BotFaceFaceTypeComparer instance = new BotFaceFaceTypeComparer();

  public bool Equals(BotFace.FaceType x, BotFace.FaceType y) {
    return x == y;
  }

  public int GetHashCode(BotFace.FaceType x) {
    return (int)x;
  }
}
