using Scaffolding;

/// <summary>
/// The upsell shown at the end of the game. Its buy button passes the parents gate first, then
/// opens the more games page.
/// </summary>
public class BuyItNowOverlay : AbstractView
{
	public override void OnShowComplete()
	{
		base.OnShowComplete();
		GetButtonForName("BuyButton").AddButtonPressedHandlerNoButton(HandleBuyButtonPressed);
	}

	void HandleBuyButtonPressed()
	{
		SObject data = new SObject();
		data.AddAction("CompleteCallback", OpenMoreGames);
		SendDataToView<ParentsGate>(data);
		RequestOverlay<ParentsGate>(true);
	}

	void OpenMoreGames()
	{
		RequestOverlayClose<ParentsGate>();
		WebViewOverlay webView = RequestOverlay<WebViewOverlay>() as WebViewOverlay;
		webView.LoadPage(WebViewOverlay.Pages.MoreGames);
		webView.ShowLoading();
	}
}
