/*
 * Maps an ADJUST_EVENT to a tracking token and reports it through the Adjust SDK, attaching
 * revenue only when it is positive.
 */
using com.adjust.sdk;

public class AdjustManager : UnitySingleton<AdjustManager>
{
	/// <summary>
	/// Indexed by ADJUST_EVENT.ToInt(), so entries must follow the enum's order; an event whose
	/// index is past the end throws.
	/// </summary>
	string[] _tokens = { "","cz9gk7","p5fmco","m8wba8","w27d50","aranjo",
		"wino3p","nd59mu","g9nelr","t8vef3","td3mcn","i675u3","un5yaj","zcwrt2",
		"i8p7id","z5ranb","5fvuc2","9nkute","iu6d9b","3oi0c6","ywqfj8","fdqsic",
		"ssmfx7","tbbsxl","bqq9ef","4dchsk","s8d3h1","xtmd3j","uhljci","q0xbp2",
		"pempq2","mxxua5","hmwt4s","bdi6r6","5xxg1g","lf2dd8","2bztp6","21dis3",
		"is3zpu","5oyh91","ucxq3k","onqouv","9rhokf","60phxc","48yzyo","22t6ez",
		"9gldxu","iigjvs","j6poz9","6zeutt","2wzh2h","pwyjc9","po95wx","cy1e1k"};

	protected override void Init()
	{
		// nothing
	}

	public void SendEvent(ADJUST_EVENT _event, double revenue=0, string currencyCode=null)
	{
		string token = _tokens[_event.ToInt()];
		AdjustEvent adjustEvent = new AdjustEvent(token);

		// Zero or negative revenue sends a plain event; currencyCode is passed through unchanged.
		if(revenue > 0)
		{
			adjustEvent.setRevenue(revenue, currencyCode);
		}

		Adjust.trackEvent(adjustEvent);
	}
}
