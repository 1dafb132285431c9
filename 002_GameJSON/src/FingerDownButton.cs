/*
 * Button subclass adding nothing; behaves exactly like its Button base.
 */
using UnityEngine;

public class FingerDownButton : Button {
}
