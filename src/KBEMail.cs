/*
 * Forwards mail events from the KBEngine server to static MailSystem methods without changing the
 * data: a read result with its error code, one received mail, and a list of mails. InstallEvents
 * must run first for these handlers to receive anything.
 */
using KBEngine;
using System;
using System.Collections.Generic;
using UnityEngine;

public class KBEMail : KBEBase {

	public KBEMail()
	{

	}

	public override void InstallEvents()
	{
		// 邮件读取返回
		KBEngine.Event.registerOut("onMailReadReq", this, "onMailReadReq");
		// 邮件接收返回
		KBEngine.Event.registerOut("onReveiveMailResp", this, "onReveiveMailResp");
			// 普通模式下收到普通的邮件
			KBEngine.Event.registerOut("onMailInfoReq", this, "onMailInfoReq");
	}

	// 邮件读取返回
	public void onMailReadReq(Dictionary<string,object> mail, Int32 errorcode){
		MailSystem.onMailReadReq(mail, errorcode);
	}
	
	// 邮件接收返回
	public void onReveiveMailResp(Dictionary<string,object> mail){
		MailSystem.onReveiveMailResp( mail);
	}
	
	//普通模式下收到普通的邮件
	public void onMailInfoReq(List<object> mails){
		MailSystem.onMailInfoReq(mails);
	}
}
