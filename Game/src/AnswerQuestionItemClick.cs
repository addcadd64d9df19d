/*
 * One answer option in an authentication quiz. SetData links the option to its parent quiz, resets
 * its marks and frame, and splits the option content into a letter and a text. It also stores
 * whether this option is correct. A click recolors the frame and then reports the result to the
 * parent's ClickAnswer. SetData must run before any click, because the click reads the parent
 * reference it stores.
 */
using UnityEngine;
using protocol.v2;
using System;
using protogame;
using UnityEngine.UI;
public class AnswerQuestionItemClick : MonoBehaviour
{
    Transform Lbl_char;
    Transform Lbl_content;
    Transform Img_right;
    Transform Img_error;
    Image Btn_topic;

    AnswerQuestionToAuthenticationUI answerQuestionToAuthenticationUI;

    /// <summary>
    /// Copied from the answer data in SetData and reported as-is on click.
    /// </summary>
    bool isRight;
    public AnswerQuestionItemClick()
    {

    }

    void Awake()
    {
        Lbl_char = transform.Find("Btn_topic/Lbl_char");
        Lbl_content = transform.Find("Btn_topic/Lbl_content");
        Img_right = transform.Find("Img_right");
        Img_error = transform.Find("Img_error");
        Btn_topic = transform.Find("Btn_topic").GetComponent<Image>();
    }
	void Start ()
    {
        // Subscribes in Start, so a click handled before SetData has run would find no parent
        // quiz.
        Btn_topic.transform.GetOrAdd<uEventListener>().PointerClicked += OnItemClick;
	}

    /// <summary>
    /// In Novice mode the click reveals correctness through a right or wrong frame and mark. In
    /// other modes it shows one neutral frame and hides the result. ClickAnswer is called in every
    /// case.
    /// </summary>
    private void OnItemClick(UnityEngine.EventSystems.PointerEventData obj)
    {

        if (answerQuestionToAuthenticationUI.authenticationType == AnswerQuestionToAuthenticationUI.AuthenticationType.Novice)
        {
            if (isRight)
            {
                answerQuestionToAuthenticationUI.atlasCollection.ChangeSprite(Btn_topic, "wentidaduikuang");
                Img_right.SetActive(isRight);
            }
            else
            {
                answerQuestionToAuthenticationUI.atlasCollection.ChangeSprite(Btn_topic, "wentidacuokuang");
                Img_error.SetActive(!isRight);
            }
        }
        else
        {
            answerQuestionToAuthenticationUI.atlasCollection.ChangeSprite(Btn_topic, "wentidakuang");
        }

        answerQuestionToAuthenticationUI.ClickAnswer(isRight);
        

    }

    public void SetData(AnswerQuestionToAuthenticationUI _answerQuestionToAuthenticationUI, SystemSettingConfig.AuthenticationConfig.AuthenticationAnswerData authenticationAnswerData)
    {
        answerQuestionToAuthenticationUI = _answerQuestionToAuthenticationUI;
        Img_error.SetActive(false);
        Img_right.SetActive(false);
        answerQuestionToAuthenticationUI.atlasCollection.ChangeSprite(Btn_topic, "wentikuang");
        // Content must contain at least one '@'. For example, "A@Paris" puts "A" in Lbl_char and
        // "Paris" in Lbl_content, and any text after a second '@' is ignored.
        string[] array = authenticationAnswerData.content.Split('@');
        Lbl_char.SetText(array[0]);
        Lbl_content.SetText(array[1]);
        isRight = authenticationAnswerData.isRight;

    }
}
