using UnityEngine;
public class Landing: MonoBehaviour{
 public static Landing instance;
 
 void Awake() {
  instance = this;
 }
 
 // Use this for initialization
 void Start () {
  // Starts loading the main scene in the background as soon as this screen starts.
  Application.LoadLevelAsync("MainScene");
 }
 
 // Update is called once per frame
 void Update () {
  
 }
}
