/*
 * Builds a chat line from the local player's name and the input field text, sends it through the
 * local player's networked object, and appends any text arriving from the server to the shown
 * history.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NetworkChat : MonoBehaviour
{
	public Text historyChat;
	public Scrollbar scrollbar;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void OnFinishChat(InputField inputField)
	{
		string text = Principal.nomePrincipal + ": " + inputField.text + "\n";
		inputField.text = string.Empty;
		SendChat(text);
	}

	public void OnReceiveNewChat(string serverChatText)
	{
		historyChat.text += serverChatText;
		scrollbar.value = 0.0f;
	}

	private void SendChat(string text)
	{
		// Any exception, such as no client or no player yet, drops the message without notice.
		try
		{
			var player = NetworkManager.singleton.client.connection.playerControllers[0].gameObject;
			var networkPlayer = player.GetComponent<NetworkPlayer>();
			networkPlayer.CallCmdSendChat(text);
		}
		catch (System.Exception)
		{
		}
	}
}
