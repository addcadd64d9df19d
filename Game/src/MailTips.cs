/*
 * Mail red-point badge that keeps TipsManager's default behaviour.
 */
using UnityEngine;
using protocol.v2;

public class MailTips : TipsManager
{


}
