/*
 * Shows queued enemy speech dialogs one at a time and steps through each dialog's contents lines
 * on a timer. Show enqueues a dialog; when none is current, it dequeues one, sets up its text and
 * box, disables GUI buttons and starts ShowNext on CoroutineControl. ShowNext shows one line per
 * run, pauses its timer while a PopUpDialog is open or pending, then restarts itself for the next
 * line. When the lines run out it switches to the next queued dialog, or it re-enables GUI buttons
 * and destroys the last one. CurrentDialog and DialogQueue are static and shared by every
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyDialog : MonoBehaviour {
    protected List<GameObject> objs = new List<GameObject>();

    public string testContent;

    public int personalDialogType;
    public float displayScaleFactor;
    public Vector3 displayPos;
    public string[] contents;
    private int currentContentIndex = 0;

    public GameObject dialogBox;
    public tk2dSprite dialogBoxBg;
    public TextMesh content_TM;
    public TextContent content_TC;


    public static Queue<EnemyDialog> DialogQueue;
    public static EnemyDialog CurrentDialog;


    public static void Show(EnemyDialog nextDialog)
    {

        if (DialogQueue == null)
        { 
            DialogQueue = new Queue<EnemyDialog>();
        }

        DialogQueue.Enqueue(nextDialog);
        if (CurrentDialog == null)
        {
            CurrentDialog = DialogQueue.Dequeue();
            
            CurrentDialog.content_TC.autoLineBreak = true;
            CurrentDialog.content_TC.lineLength = 480;
            CurrentDialog.content_TM.lineSpacing = 1.1f;
            // The box scale is multiplied, not set, and the first line later tweens it to 1, so
            // the box grows or shrinks in from the scaled size.
            CurrentDialog.dialogBox.transform.localScale *= CurrentDialog.displayScaleFactor;
             CurrentDialog.dialogBox.transform.position = CurrentDialog.displayPos;
            CurrentDialog.currentContentIndex = 0;
            CurrentDialog.dialogBoxBg.SetSprite(nextDialog.personalDialogType.ToString());
                GUILibObject.DisableGUIButton();
            CoroutineControl.instance.StartCoroutine(CurrentDialog.ShowNext(1.8f));
        }

    }

    IEnumerator ShowNext(float showTime)
    {
        yield return new WaitForSeconds(0.2f);

        // Reached when ShowNext restarts after the last line. A waiting dialog becomes current
        // with a shorter 1.4 s line time, and the finished dialog's object, the one running this
        // coroutine, is destroyed.
        if (CurrentDialog.currentContentIndex >= CurrentDialog.contents.Length && DialogQueue.Count > 0)
        {
            CurrentDialog = DialogQueue.Dequeue();
            
            CurrentDialog.content_TC.autoLineBreak = true;
            CurrentDialog.content_TC.lineLength = 480;
            CurrentDialog.content_TM.lineSpacing = 1.1f;


            CurrentDialog.dialogBox.transform.localScale *= CurrentDialog.displayScaleFactor;
            CurrentDialog.dialogBox.transform.position = CurrentDialog.displayPos;
            CurrentDialog.currentContentIndex = 0;
            CurrentDialog.dialogBoxBg.SetSprite(CurrentDialog.personalDialogType.ToString());
            CoroutineControl.instance.StartCoroutine(CurrentDialog.ShowNext(1.4f));

            Destroy(this.gameObject);
            yield return null;
        }
        else if (CurrentDialog.currentContentIndex < CurrentDialog.contents.Length)
        {
            // No line is shown while a popup is open or pending; the loop polls once per
            // frame-length wait.
            while(PopUpDialog.instance != null || PopUpDialog.readyDialog != null)
            {
                yield return new WaitForSeconds(Time.deltaTime);
            }

            if (CurrentDialog.currentContentIndex == 0)
            {
                iTween.ScaleTo(CurrentDialog.dialogBox.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
            }
            CurrentDialog.content_TC.Text = contents[currentContentIndex];
            // Example: lines of 30 characters or fewer clamp to 4.5, 31 characters gives 3.5, and
            // 32 gives 2.5, which is clamped up to 3.5.
            CurrentDialog.content_TM.characterSize = Mathf.Clamp(4.5f - (1f * (content_TC.Text.Length - 30)), 3.5f, 4.5f);
            CurrentDialog.content_TC.Commit();
            
            float totalTime = 0;
            // Time builds up only while no popup is open or pending, so a popup pauses the
            // countdown. The loop ends once more than showTime seconds have built up.
            while (totalTime <= showTime || PopUpDialog.instance != null || PopUpDialog.readyDialog != null)
            {
                yield return new WaitForSeconds(Time.deltaTime);

                if (PopUpDialog.instance == null && PopUpDialog.readyDialog == null)
                {
                    totalTime += Time.deltaTime;
                }
            }

            CurrentDialog.currentContentIndex++;
            CoroutineControl.instance.StartCoroutine(CurrentDialog.ShowNext(showTime));
        }
        else
        {
            // Reached when this dialog has no lines left and the queue is empty.
            GUILibObject.EnableGUIButton();
            Destroy(CurrentDialog.gameObject);
        }
    }

    void Update()
    {
    }
}
