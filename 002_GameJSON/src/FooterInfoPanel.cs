/*
 * A footer panel with a title text. Its button is created under singleButtonContainer_T on the
 * first read of button and reused afterwards.
 */
using UnityEngine;

public class FooterInfoPanel : ContainerObject {
    public TextContent title_TC;
    public Transform singleButtonContainer_T;

    private SingleButton _button;
    public SingleButton button {
        get {
            if(_button == null) {
                _button = SingleButton.Create(singleButtonContainer_T);
            }
            return _button;
        }
    }
}
