/*
 * An empty subclass of View that adds no members or behaviour.
 */
using UnityEngine;

public class MonsterSelectionTemplate : View {

}
