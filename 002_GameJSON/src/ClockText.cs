/*
 * Declares an empty plain class that holds no state or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClockText {

}
