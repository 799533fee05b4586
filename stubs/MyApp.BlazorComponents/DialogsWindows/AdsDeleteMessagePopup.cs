// Stand-in for the product's AdsDeleteMessagePopup: the message popup, asking before a delete.
namespace MyApp.BlazorComponents.DialogsWindows;

public class AdsDeleteMessagePopup : AdsMessagePopup { }
