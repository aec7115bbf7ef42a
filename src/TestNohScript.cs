/*
 * Debug harness that turns keys and on-screen buttons into scene loads and store payment calls,
 * and holds FTP and folder-size helpers. A payment test runs in order: Keypad7 sends an order and
 * keeps the reply in order_notify, then Keypad8 cancels or Keypad9 completes that order using the
 * stored order id. The FTP routine builds a fresh client from the host and credential fields on
 * every action and works on ftp_path.
 */
using System;
using UnityEngine;
using ApiProtocol;
using ApiProtocol.Client;

public class TestNohScript : MonoBehaviour
{

	private UIRoot ui_root;
	private UISprite btn;

	/// <summary>
	/// Camera whose orthographic size TestCapture sets; it must be assigned in the inspector before
	/// that runs.
	/// </summary>
	public Camera _camera;
	/// <summary>
	/// Sent unchanged with the receipt when completing an order.
	/// </summary>
	public string signature;

	/// <summary>
	/// Filled by the order reply and read by cancel and complete; being public it also shows in the
	/// inspector, so a value can be set by hand.
	/// </summary>
	[SerializeField]
	public ApiProtocol.ApiPayOrderNotify order_notify;

	/// <summary>
	/// Replaced by a new instance on each FTP action, so it holds only the client of the last one.
	/// </summary>
	private FtpClient ftp_client;
	/// <summary>
	/// Remote path shared by every FTP action: upload and download target, folder to create, file
	/// to size or date, or folder to list.
	/// </summary>
	public string ftp_path;
	/// <summary>
	/// Text that Keypad1 encodes as UTF-8 and uploads.
	/// </summary>
	public string ftp_data;

	/// <summary>
	/// Target render size in pixels; rendery sets the camera size in TestCapture.
	/// </summary>
	private int renderx = 1024;
	private int rendery = 1024;

	/// <summary>
	/// Product id and store sent with each order request.
	/// </summary>
	public string product_id = "ct_hint5";

	public ApiProtocol.STORE_TYPE store_type = STORE_TYPE.GOOGLE;
	/// <summary>
	/// Receipt sent verbatim in the complete request; the code never parses it.
	/// </summary>
	public string receipt = "MIITsgYJKoZIhvcNAQcCoIITozCCE58CAQExCzAJBgUrDgMCGgUAMIIDUwYJKoZIhvcNAQcBoIIDRASCA0AxggM8MAoCAQgCAQEEAhYAMAoCARQCAQEEAgwAMAsCAQECAQEEAwIBADALAgEDAgEBBAMMATEwCwIBCwIBAQQDAgEAMAsCAQ8CAQEEAwIBADALAgEQAgEBBAMCAQAwCwIBGQIBAQQDAgEDMAwCAQoCAQEEBBYCNCswDAIBDgIBAQQEAgIAjDANAgENAgEBBAUCAwGufTANAgETAgEBBAUMAzEuMDAOAgEJAgEBBAYCBFAyNTAwGAIBBAIBAgQQEr4QE6QcNR2pFJR9ANIyKzAbAgEAAgEBBBMMEVByb2R1Y3Rpb25TYW5kYm94MBwCAQUCAQEEFB/Tn8kpuPOIrA1U7wdN1tb/MJB7MB4CAQwCAQEEFhYUMjAxOC0wMi0wNVQwMTo1Mjo0OFowHgIBEgIBAQQWFhQyMDEzLTA4LTAxVDA3OjAwOjAwWjAlAgECAgEBBB0MG2NvbS5zdGlja3loYW5kcy5jb29raW5ndG93bjA4AgEHAgEBBDA5+B0EWaI8SfNSi6ghFBSrvoxBIJmxtoKrcpgHoPameuewENRSMRuwNn/e+2RfghwwQwIBBgIBAQQ74al2/OLuJXUOuIgzOfQY6KUxZ8JlIN/Z16vIFE8FtLP5VIbadydXtThTJ6sQ/d2D4WR8QTitextDYlowggFNAgERAgEBBIIBQzGCAT8wCwICBqwCAQEEAhYAMAsCAgatAgEBBAIMADALAgIGsAIBAQQCFgAwCwICBrICAQEEAgwAMAsCAgazAgEBBAIMADALAgIGtAIBAQQCDAAwCwICBrUCAQEEAgwAMAsCAga2AgEBBAIMADAMAgIGpQIBAQQDAgEBMAwCAgarAgEBBAMCAQEwDAICBq4CAQEEAwIBADAMAgIGrwIBAQQDAgEAMAwCAgaxAgEBBAMCAQAwEwICBqYCAQEECgwIY3RfaGludDUwGwICBqcCAQEEEgwQMTAwMDAwMDM3MzAzNDIyMDAbAgIGqQIBAQQSDBAxMDAwMDAwMzczMDM0MjIwMB8CAgaoAgEBBBYWFDIwMTgtMDItMDVUMDE6NTI6NDhaMB8CAgaqAgEBBBYWFDIwMTgtMDItMDVUMDE6NTI6NDhaoIIOZTCCBXwwggRkoAMCAQICCA7rV4fnngmNMA0GCSqGSIb3DQEBBQUAMIGWMQswCQYDVQQGEwJVUzETMBEGA1UECgwKQXBwbGUgSW5jLjEsMCoGA1UECwwjQXBwbGUgV29ybGR3aWRlIERldmVsb3BlciBSZWxhdGlvbnMxRDBCBgNVBAMMO0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zIENlcnRpZmljYXRpb24gQXV0aG9yaXR5MB4XDTE1MTExMzAyMTUwOVoXDTIzMDIwNzIxNDg0N1owgYkxNzA1BgNVBAMMLk1hYyBBcHAgU3RvcmUgYW5kIGlUdW5lcyBTdG9yZSBSZWNlaXB0IFNpZ25pbmcxLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMRMwEQYDVQQKDApBcHBsZSBJbmMuMQswCQYDVQQGEwJVUzCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAKXPgf0looFb1oftI9ozHI7iI8ClxCbLPcaf7EoNVYb/pALXl8o5VG19f7JUGJ3ELFJxjmR7gs6JuknWCOW0iHHPP1tGLsbEHbgDqViiBD4heNXbt9COEo2DTFsqaDeTwvK9HsTSoQxKWFKrEuPt3R+YFZA1LcLMEsqNSIH3WHhUa+iMMTYfSgYMR1TzN5C4spKJfV+khUrhwJzguqS7gpdj9CuTwf0+b8rB9Typj1IawCUKdg7e/pn+/8Jr9VterHNRSQhWicxDkMyOgQLQoJe2XLGhaWmHkBBoJiY5uB0Qc7AKXcVz0N92O9gt2Yge4+wHz+KO0NP6JlWB7+IDSSMCAwEAAaOCAdcwggHTMD8GCCsGAQUFBwEBBDMwMTAvBggrBgEFBQcwAYYjaHR0cDovL29jc3AuYXBwbGUuY29tL29jc3AwMy13d2RyMDQwHQYDVR0OBBYEFJGknPzEdrefoIr0TfWPNl3tKwSFMAwGA1UdEwEB/wQCMAAwHwYDVR0jBBgwFoAUiCcXCam2GGCL7Ou69kdZxVJUo7cwggEeBgNVHSAEggEVMIIBETCCAQ0GCiqGSIb3Y2QFBgEwgf4wgcMGCCsGAQUFBwICMIG2DIGzUmVsaWFuY2Ugb24gdGhpcyBjZXJ0aWZpY2F0ZSBieSBhbnkgcGFydHkgYXNzdW1lcyBhY2NlcHRhbmNlIG9mIHRoZSB0aGVuIGFwcGxpY2FibGUgc3RhbmRhcmQgdGVybXMgYW5kIGNvbmRpdGlvbnMgb2YgdXNlLCBjZXJ0aWZpY2F0ZSBwb2xpY3kgYW5kIGNlcnRpZmljYXRpb24gcHJhY3RpY2Ugc3RhdGVtZW50cy4wNgYIKwYBBQUHAgEWKmh0dHA6Ly93d3cuYXBwbGUuY29tL2NlcnRpZmljYXRlYXV0aG9yaXR5LzAOBgNVHQ8BAf8EBAMCB4AwEAYKKoZIhvdjZAYLAQQCBQAwDQYJKoZIhvcNAQEFBQADggEBAA2mG9MuPeNbKwduQpZs0+iMQzCCX+Bc0Y2+vQ+9GvwlktuMhcOAWd/j4tcuBRSsDdu2uP78NS58y60Xa45/H+R3ubFnlbQTXqYZhnb4WiCV52OMD3P86O3GH66Z+GVIXKDgKDrAEDctuaAEOR9zucgF/fLefxoqKm4rAfygIFzZ630npjP49ZjgvkTbsUxn/G4KT8niBqjSl/OnjmtRolqEdWXRFgRi48Ff9Qipz2jZkgDJwYyz+I0AZLpYYMB8r491ymm5WyrWHWhumEL1TKc3GZvMOxx6GUPzo22/SGAGDDaSK+zeGLUR2i0j0I78oGmcFxuegHs5R0UwYS/HE6gwggQiMIIDCqADAgECAggB3rzEOW2gEDANBgkqhkiG9w0BAQUFADBiMQswCQYDVQQGEwJVUzETMBEGA1UEChMKQXBwbGUgSW5jLjEmMCQGA1UECxMdQXBwbGUgQ2VydGlmaWNhdGlvbiBBdXRob3JpdHkxFjAUBgNVBAMTDUFwcGxlIFJvb3QgQ0EwHhcNMTMwMjA3MjE0ODQ3WhcNMjMwMjA3MjE0ODQ3WjCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAMo4VKbLVqrIJDlI6Yzu7F+4fyaRvDRTes58Y4Bhd2RepQcjtjn+UC0VVlhwLX7EbsFKhT4v8N6EGqFXya97GP9q+hUSSRUIGayq2yoy7ZZjaFIVPYyK7L9rGJXgA6wBfZcFZ84OhZU3au0Jtq5nzVFkn8Zc0bxXbmc1gHY2pIeBbjiP2CsVTnsl2Fq/ToPBjdKT1RpxtWCcnTNOVfkSWAyGuBYNweV3RY1QSLorLeSUheHoxJ3GaKWwo/xnfnC6AllLd0KRObn1zeFM78A7SIym5SFd/Wpqu6cWNWDS5q3zRinJ6MOL6XnAamFnFbLw/eVovGJfbs+Z3e8bY/6SZasCAwEAAaOBpjCBozAdBgNVHQ4EFgQUiCcXCam2GGCL7Ou69kdZxVJUo7cwDwYDVR0TAQH/BAUwAwEB/zAfBgNVHSMEGDAWgBQr0GlHlHYJ/vRrjS5ApvdHTX8IXjAuBgNVHR8EJzAlMCOgIaAfhh1odHRwOi8vY3JsLmFwcGxlLmNvbS9yb290LmNybDAOBgNVHQ8BAf8EBAMCAYYwEAYKKoZIhvdjZAYCAQQCBQAwDQYJKoZIhvcNAQEFBQADggEBAE/P71m+LPWybC+P7hOHMugFNahui33JaQy52Re8dyzUZ+L9mm06WVzfgwG9sq4qYXKxr83DRTCPo4MNzh1HtPGTiqN0m6TDmHKHOz6vRQuSVLkyu5AYU2sKThC22R1QbCGAColOV4xrWzw9pv3e9w0jHQtKJoc/upGSTKQZEhltV/V6WId7aIrkhoxK6+JJFKql3VUAqa67SzCu4aCxvCmA5gl35b40ogHKf9ziCuY7uLvsumKV8wVjQYLNDzsdTJWk26v5yZXpT+RN5yaZgem8+bQp0gF6ZuEujPYhisX4eOGBrr/TkJ2prfOv/TgalmcwHFGlXOxxioK0bA8MFR8wggS7MIIDo6ADAgECAgECMA0GCSqGSIb3DQEBBQUAMGIxCzAJBgNVBAYTAlVTMRMwEQYDVQQKEwpBcHBsZSBJbmMuMSYwJAYDVQQLEx1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEWMBQGA1UEAxMNQXBwbGUgUm9vdCBDQTAeFw0wNjA0MjUyMTQwMzZaFw0zNTAyMDkyMTQwMzZaMGIxCzAJBgNVBAYTAlVTMRMwEQYDVQQKEwpBcHBsZSBJbmMuMSYwJAYDVQQLEx1BcHBsZSBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eTEWMBQGA1UEAxMNQXBwbGUgUm9vdCBDQTCCASIwDQYJKoZIhvcNAQEBBQADggEPADCCAQoCggEBAOSRqQkfkdseR1DrBe1eeYQt6zaiV0xV7IsZid75S2z1B6siMALoGD74UAnTf0GomPnRymacJGsR0KO75Bsqwx+VnnoMpEeLW9QWNzPLxA9NzhRp0ckZcvVdDtV/X5vyJQO6VY9NXQ3xZDUjFUsVWR2zlPf2nJ7PULrBWFBnjwi0IPfLrCwgb3C2PwEwjLdDzw+dPfMrSSgayP7OtbkO2V4c1ss9tTqt9A8OAJILsSEWLnTVPA3bYharo3GSR1NVwa8vQbP4++NwzeajTEV+H0xrUJZBicR0YgsQg0GHM4qBsTBY7FoEMoxos48d3mVz/2deZbxJ2HafMxRloXeUyS0CAwEAAaOCAXowggF2MA4GA1UdDwEB/wQEAwIBBjAPBgNVHRMBAf8EBTADAQH/MB0GA1UdDgQWBBQr0GlHlHYJ/vRrjS5ApvdHTX8IXjAfBgNVHSMEGDAWgBQr0GlHlHYJ/vRrjS5ApvdHTX8IXjCCAREGA1UdIASCAQgwggEEMIIBAAYJKoZIhvdjZAUBMIHyMCoGCCsGAQUFBwIBFh5odHRwczovL3d3dy5hcHBsZS5jb20vYXBwbGVjYS8wgcMGCCsGAQUFBwICMIG2GoGzUmVsaWFuY2Ugb24gdGhpcyBjZXJ0aWZpY2F0ZSBieSBhbnkgcGFydHkgYXNzdW1lcyBhY2NlcHRhbmNlIG9mIHRoZSB0aGVuIGFwcGxpY2FibGUgc3RhbmRhcmQgdGVybXMgYW5kIGNvbmRpdGlvbnMgb2YgdXNlLCBjZXJ0aWZpY2F0ZSBwb2xpY3kgYW5kIGNlcnRpZmljYXRpb24gcHJhY3RpY2Ugc3RhdGVtZW50cy4wDQYJKoZIhvcNAQEFBQADggEBAFw2mUwteLftjJvc83eb8nbSdzBPwR+Fg4UbmT1HN/Kpm0COLNSxkBLYvvRzm+7SZA/LeU802KI++Xj/a8gH7H05g4tTINM4xLG/mk8Ka/8r/FmnBQl8F0BWER5007eLIztHo9VvJOLr0bdw3w9F4SfK8W147ee1Fxeo3H4iNcol1dkP1mvUoiQjEfehrI9zgWDGG1sJL5Ky+ERI8GA4nhX1PSZnIIozavcNgs/e66Mv+VNqW2TAYzN39zoHLFbr2g8hDtq6cxlPtdk2f8GHVdmnmbkyQvvY1XGefqFStxu9k0IkEirHDx22TZxeY8hLgBdQqorV2uT80AkHN7B1dSExggHLMIIBxwIBATCBozCBljELMAkGA1UEBhMCVVMxEzARBgNVBAoMCkFwcGxlIEluYy4xLDAqBgNVBAsMI0FwcGxlIFdvcmxkd2lkZSBEZXZlbG9wZXIgUmVsYXRpb25zMUQwQgYDVQQDDDtBcHBsZSBXb3JsZHdpZGUgRGV2ZWxvcGVyIFJlbGF0aW9ucyBDZXJ0aWZpY2F0aW9uIEF1dGhvcml0eQIIDutXh+eeCY0wCQYFKw4DAhoFADANBgkqhkiG9w0BAQEFAASCAQBXCFrAUwJ9oAjhHTLmkNN8OjnbtZdhjv5H64sQzoHrH2K1S9uPYG467Kdg44Ls/DUnhZNVL/yXV4mBghC7pelfP5uWddCFuB5UFOEGCkjyzdEbes92aR93B/ulZjsoRgZL1iE1tZd/WFTPNsHwljYVuoRbcDrokY+riX8piV1NwnihXBFn+7J4unzeR81eqgltNHfFso4+govwA55wbvY/RB04M74oD/yAKQgB9zLsyaMPqhGcCFvVlqi769T+O1WF6DQzOt6RxK9qkHix2xw2inexGNwaqmLh2n49Xtj2oBWLLH17oJ+trRtZr/2XhtyAaXdmz/f75SF3n4EcKZR/";

	/// <summary>
	/// Credentials and host used to construct every FtpClient in the FTP test.
	/// </summary>
	public string ftp_user = "ftpuser";
	public string ftp_pass = "<ftp-password>";
	public string ftp_host = "192.168.0.20";

	/// <summary>
	/// Builds an NGUI root and wires its child named btn to load the GameGui scene; Find returns
	/// null if that child is missing, so GetComponent then throws.
	/// </summary>
	private void Awake()
	{
		UIPanel panel = NGUITools.CreateUI(false, 5);

		ui_root = panel.root;

		btn = ui_root.transform.Find("btn").GetComponent<UISprite>();
		UIButtonEvent.Get(btn.gameObject).onClick = () => { SceneHelper.LoadScene((int)SceneName.GameGui); };

	}

	private void TestCapture()
	{
		float originalWidth = Screen.width;
		float originalHeight = Screen.height;
		float ratio = originalWidth / originalHeight;

		float newHeight = ui_root.activeHeight;
		// Example: a 2000x1000 screen gives ratio 2, so an active height of 720 yields a width of
		// 1440.
		float newWidth = Mathf.Floor(newHeight * ratio);

		// Casting to float keeps the fraction: 1024 / 720 gives about 1.42 rather than 1.
		_camera.orthographicSize = (float)rendery / (float)ui_root.activeHeight;
	}

	/// <summary>
	/// Checks keys in order each frame; only Keypad7 to Keypad9, KeypadPeriod, Alpha1 and Alpha2
	/// act.
	/// </summary>
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{


		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad0))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad1))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad2))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad3))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad4))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad5))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad6))
		{

		}

		if (Input.GetKeyUp(KeyCode.Keypad7))
		{
			CallApiPayOrder();

		}

		if (Input.GetKeyUp(KeyCode.Keypad8))
		{
			CallApiPayCancel();
		}

		if (Input.GetKeyUp(KeyCode.Keypad9))
		{
			CallApiPayComplete();
		}

		if (Input.GetKeyUp(KeyCode.KeypadPeriod))
		{
			// Returns before the scene keys, so a frame that also releases Alpha1 or Alpha2 loads
			// nothing.
			return;
		}


		if (Input.GetKeyUp(KeyCode.Alpha1))
		{
			SceneHelper.LoadScene((int)SceneName.GameGui);
			// Returning here keeps Alpha2 from also loading a scene in the same frame.
			return;
		}

		if (Input.GetKeyUp(KeyCode.Alpha2))
		{
			SceneHelper.LoadScene((int)SceneName.Lobby);
			return;
		}

	}

	private void OnGUI()
	{
		// Integer math: at a height of 1080, fontsize is 2160 / 100 = 21, so each button is 210 by
		// 21; below 50 pixels it truncates to 0.
		int fontsize = Screen.height * 2 / 100;

		GUIStyle guiStyle = new GUIStyle(GUI.skin.button);
		guiStyle.fontSize = fontsize;
		if (GUI.Button(new Rect(10, 10, 10 * fontsize, fontsize), "Load Scene 1", guiStyle)) { SceneHelper.LoadScene((int)SceneName.GameGui); }

		// The first button ends at 10 + fontsize and this one starts at fontsize + 50, so a
		// 40-pixel gap stays constant at any screen height.
		if (GUI.Button(new Rect(10, fontsize + 50, 10 * fontsize, fontsize), "Load Scene 2", guiStyle)) { SceneHelper.LoadScene((int)SceneName.Lobby); }
	}

	/// <summary>
	/// Sends the inspector's product and store with an empty user id; the callback ignores result
	/// and overwrites order_notify, so a later cancel or complete acts on the newest order.
	/// </summary>
	void CallApiPayOrder()
	{
		ApiProtocol.ApiPayOrderRequest req = new ApiProtocol.ApiPayOrderRequest();
		req.product_id = product_id;
		req.store_type = store_type;
		req.user_id = string.Empty;

		UnitySingleton<NetworkManager>.Instance.ApiPayOrder(req, (result, notify) =>
		{
			order_notify = notify;
		});
	}

	void CallApiPayCancel()
	{
		ApiProtocol.ApiPayCancelRequest req = new ApiProtocol.ApiPayCancelRequest();
		// Uses the order id held in order_notify at the moment of the call; the empty callback
		// drops the server's answer.
		req.order_id = order_notify.order_id;
		UnitySingleton<NetworkManager>.Instance.ApiPayCancel(req, (result, notify) =>
		{
		});

	}
	void CallApiPayComplete()
	{
		ApiProtocol.ApiPayCompleteRequest req = new ApiProtocol.ApiPayCompleteRequest();
		// Pairs the stored order id with the fixed receipt and the inspector signature; as with
		// cancel, the reply is not handled.
		req.order_id = order_notify.order_id;
		req.receipt = receipt;
		req.signature = signature;

		UnitySingleton<NetworkManager>.Instance.ApiPayComplete(req, (result, notify) =>
		{
		});
	}

	#region FTP Test Function
	/// <summary>
	/// Keypad1 to Keypad7 each run one FTP action on ftp_path; the other keys are checked but do
	/// nothing.
	/// </summary>
	void UpdateFTPTest()
	{
		if (Input.GetMouseButtonDown(0))
		{
		}

		if (Input.GetKeyUp(KeyCode.Escape))
		{
		}

		if (Input.GetKeyUp(KeyCode.Keypad0))
		{
		}

		// 업로드
		if (Input.GetKeyUp(KeyCode.Keypad1))
		{
			var bytes = System.Text.Encoding.UTF8.GetBytes(ftp_data);
			// A new client is built per action from the host and credential fields, so inspector
			// edits to them take effect on the next key press.
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			ftp_client.UploadBytes(ftp_path, bytes);
		}

		// 다운로드
		if (Input.GetKeyUp(KeyCode.Keypad2))
		{
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			var bytes = ftp_client.DownloadBytes(ftp_path);
			// Decodes with UTF-8 to match the upload, so text written by Keypad1 round-trips.
			var text = System.Text.Encoding.UTF8.GetString(bytes);
		}

		// 폴더를 경로에 생성
		if (Input.GetKeyUp(KeyCode.Keypad3))
		{
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			ftp_client.CreateDirectory(ftp_path);
		}

		// 경로에 있는 파일의 사이즈를 가져온다.
		if (Input.GetKeyUp(KeyCode.Keypad4))
		{
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			var size = ftp_client.GetFileSize(ftp_path);
		}

		// 폴더나 파일 전체 리스트를 가져온다. 단순 리스트
		if (Input.GetKeyUp(KeyCode.Keypad5))
		{
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			var lists = ftp_client.DirectoryListSimple(ftp_path);

			for (int i = 0; i < lists.Length; i++)
			{
			}
		}

		// 폴더나 파일 전체 리스트를 가져온다. 파일 정보 포함
		if (Input.GetKeyUp(KeyCode.Keypad6))
		{
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			var lists = ftp_client.DirectoryListDetailed(ftp_path);

			for (int i = 0; i < lists.Length; i++)
			{
			}
		}

		if (Input.GetKeyUp(KeyCode.Keypad7))
		{
			ftp_client = new FtpClient(ftp_host, ftp_user, ftp_pass);
			// Asks the server for the modification time of the file at ftp_path.
			var modified = ftp_client.GetFileModifiedDateTime(ftp_path);
		}

		if (Input.GetKeyUp(KeyCode.Keypad8))
		{
		}

		if (Input.GetKeyUp(KeyCode.Keypad9))
		{
		}


	}


	// parentDirectory 공간을 사용하고 있는 파일들에 대한 바이트 수
	public static long GetDirectorySize(string parentDirectory)
	{
		// Searches every subfolder, so nested files count too; DirectoryInfo.GetFiles throws if
		// parentDirectory does not exist.
		var files = new System.IO.DirectoryInfo(parentDirectory).GetFiles($"*.*", System.IO.SearchOption.AllDirectories);
		Int64 size = 0;
		for (int i = 0; i < files.Length; i++)
		{
			// Sums FileInfo.Length into a 64-bit total, so folders over 2 GB do not overflow:
			// files of 100 and 250 bytes give 350, and an empty tree gives 0.
			size += files[i].Length;
		}
		return size;
	}

	void TestAssetBundle()
	{

	}
	#endregion
}
