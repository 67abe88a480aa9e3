/*
 * Keeps the chosen server address and whether this instance runs as server or client in static
 * fields, which outlive the scene change, then loads the network scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class NetworkEventos : MonoBehaviour
{
    public static string serverLocation = "localhost";
    public static bool isServer = false;
    public static bool isClient = false;
    public string networkSceneName;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangeServer(string server)
    {
        // Null or empty input keeps the previous address, which starts as localhost.
        if (!String.IsNullOrEmpty(server))
        {
            serverLocation = server;
            Debug.Log(server);
        }
    }

    public void ConnectClient()
    {
        isServer = false;
        isClient = true;
        Debug.Log("ConnectClient:" + serverLocation);
        SceneManager.LoadScene(networkSceneName);
    }

    public void CreateServer()
    {
        isServer = true;
        isClient = false;
        Debug.Log("CreateServer");
        SceneManager.LoadScene(networkSceneName);
    }
}
