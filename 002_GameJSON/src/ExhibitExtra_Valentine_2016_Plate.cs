/*
 * A framed exhibit plate that holds up to two item icons, one on each side, and sends a tap to the
 * icon on the side that was hit. Setup picks the frame and plate sprites, fits a capsule collider
 * to the frame and stores two points that define the dividing line. Each frame, Update raycasts a
 * pointer release against that collider. OnPlateTapped then works out the side and calls Tap on
 * that side's item.
 */
using UnityEngine;

	// Exhibit Plate with frame.
	public class ExhibitExtra_Valentine_2016_Plate : iMonoBehaviour
	{
        public enum Side
        {
            Left,
            Right
        }
		
		public tk2dSprite frameGO;
		public tk2dSprite plateGO;

		public Button touchCollider;
        private Vector2 bisectorPoint1;
        private Vector2 bisectorPoint2;
        private ExhibitExtra_Valentine_2016_Item mLeftItem;
        private ExhibitExtra_Valentine_2016_Item mRightItem;
		
		public void Setup(int index, Vector2 biPoint1, Vector2 biPoint2)
		{
			frameGO.SetSprite("frame_0" + index.ToString());
			plateGO.SetSprite("plate_0" + index.ToString());
            if (touchCollider.GetComponent<CapsuleCollider>() != null)
            {
                touchCollider.GetComponent<CapsuleCollider>().center = Vector3.zero;
                // The capsule radius is half the frame width, centred on the plate, so a frame 200
                // units wide gives radius 100.
                touchCollider.GetComponent<CapsuleCollider>().radius = (frameGO.GetBounds().size.x) / 2f;
            }
            this.bisectorPoint1 = biPoint1;
            this.bisectorPoint2 = biPoint2;
		}

        public void SetAlpha(float alpha)
        {
            frameGO.color = new Color(alpha, alpha, alpha, alpha);
            plateGO.color = new Color(alpha, alpha, alpha, alpha);
        }
		
		public void AddIconToPlate(Side side, ExhibitExtra_Valentine_2016_Item item)
		{
			switch (side) {
                case Side.Left:
				mLeftItem = item;
                // Parenting to the plate makes the item follow the plate's transform.
                mLeftItem.gameObject.transform.parent = gameObject.transform;
				break;
			    case Side.Right:
				mRightItem = item;
                mRightItem.gameObject.transform.parent = gameObject.transform;
				break;
			}
		}

        private void Update()
        {
            if (InputHandler.GetMouseButtonUp())
            {
                Ray ray = Camera.main.ScreenPointToRay(InputHandler.mousePosition);
                RaycastHit hit;

                if (touchCollider.GetComponent<CapsuleCollider>().Raycast(ray, out hit, Mathf.Infinity))
                {
                    OnPlateTapped(hit.point);
                }
            }
        }

        public void OnPlateTapped(Vector2 fingerPos)
        {
            // Taps are ignored while Owl.instance exists.
            if (Owl.instance != null)
                return;
            // This is the offset from the plate centre, with y flipped so that it grows downward.
            // The hit point's z was already dropped when it converted to Vector2.
            Vector2 relativeFingerPos = new Vector2(fingerPos.x - gameObject.transform.position.x, gameObject.transform.position.y - fingerPos.y);
            // This is the sign of the point relative to the line through the two bisector points.
            // With points (0,0) and (0,1) the expression reduces to x, so a tap with positive
            // relative x gives +1 and goes to the left item. Mathf.Sign returns 1 for zero, so a
            // tap exactly on the line also counts as left.
            float side = Mathf.Sign((bisectorPoint2.y - bisectorPoint1.y) * relativeFingerPos.x -
                (bisectorPoint2.x - bisectorPoint1.x) * relativeFingerPos.y + bisectorPoint2.x * bisectorPoint1.y - bisectorPoint2.y * bisectorPoint1.x);

            if (side > 0)
            {
                if (mLeftItem != null)
                {
                    mLeftItem.Tap();
                }
            }
            else
            {
                if (mRightItem != null)
                {
                    mRightItem.Tap();
                }
            }
        }
	}
