/*
 * Footer button that reports hover and leave, tagged with its identifier, to MenuLayer before
 * Button's own handling; a WORLDMAP button with a collider assigned gets its radius set on Start.
 */
using UnityEngine;

public class FooterButton : Button {

 public override void Hover() {

  MenuLayer.ButtonHover(identifier);
  base.Hover();
 }

 public override void Leave() {
  MenuLayer.ButtonLeave(identifier);
  base.Leave();
 }

 public enum Identifier {
  INVENTORY,
  TEAM,
  WORLDMAP,
  SHOP,
  SOCIAL,
  PREFERENCE,
  ANNOUNCEMENTPOPUP,
 }


 public Identifier identifier;
 public SphereCollider colliderAttached;

 void Start() {
  if(identifier == Identifier.WORLDMAP && colliderAttached != null) {
   colliderAttached.radius = Common.FOOTER_SPHERE_COLLIDER;
  }
 }
}
