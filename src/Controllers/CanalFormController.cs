/*
 * Drives the edit form for a channel record. It holds the flags the page reads, the four combo
 * data sources and the edited model. InitFormAsync stores the action (Alta, Modificar or Clonar),
 * loads the combos through the facade, builds the model and subscribes to its PropertyChanged, so
 * any edit marks the form dirty. Save, delete and close go through handler methods that call the
 * facade, show a toast built from the returned Result and then rewrite the flags through
 * SetUIFlags. CloseFormAsync always navigates back to the channel list, and Dispose detaches the
 * change handler from the current EditModel.
 */
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Canals.StdFormPlugin.Facades;
using MyApp.Canals.StdSharedPlugin.App.Translations;
using MyApp.Common.Data.Models;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Common.Wrapper;
using Microsoft.Extensions.Localization;
using MyApp.Application.Features.CreditorFeatures.Projections;
using Microsoft.AspNetCore.Components;
using MyApp.Application.Features.TipusIvaFeatures.Projections;

namespace MyApp.Canals.StdFormPlugin.Controllers;

public class CanalFormController: ICanalFormController {
	private IAdsToastService _toastService { get; set; }
	private ICanalFormFacade _facade { get; set; }
	private IStringLocalizer<CanalsTranslation> _trad { get; set; }
	private NavigationManager _navigationManager { get; set; }
	public List<PaisMinimalRes> PaisosDataSource { get; private set; }
	public IEnumerable<CreditorMinimalRes> CreditorsDataSource { get; private set; }
	public List<TipusIvaMinimalRes> TipusIvasDataSource { get; private set; }
	public List<ClasseTercerTypeWrapper> ClasseTercerEnumDataSource { get; private set; }
	public event Action OnFormStateChanged;
	/// <summary>
	/// Set first thing in InitFormAsync. It decides which facade call builds the model, whether a
	/// save inserts or updates, and what the Get predicates return.
	/// </summary>
	private FormAction _formAction { get; set; }


	/* Propietats del Formulari */
	public bool IsLoadingForm { get; set; }
	public int ActiveTabIndex { get; set; }
	public bool ExpandGroups { get; set; }

	/* Propietats del Model */
	public CanalModel EditModel { get; set; }
	public CanalRootModel RootModel { get; set; }

	/* Propietats dels popups */
	public bool MostrarSortirPopupVisible { get; set; }

	public EventCallback OnFormIsClosing { get; set; }
	public bool IsValidationFlyoutButtonVisible { get; set; }
	public bool IsValidationFlyoutOpen { get; set; }
	/// <summary>
	/// Only OnViewModelPropertyChangedEventHandler sets this to true, and only a successful
	/// HandleValidSubmitAsync sets it back to false. It gates GetCanSave, the early return in
	/// HandleValidSubmitAsync and the exit confirmation in TancarFormAsync.
	/// </summary>
	public bool IsDirty { get; set; }
	public bool IsEliminarModelButtonEnabled { get; set; }
	public bool MostrarEliminarModelPopupVisible { get; set; }


	/// <summary>
	/// Each dependency must be present, and a null one throws here. EditModel starts as an empty
	/// CanalModel so that bindings and the toolbar title have an object before InitFormAsync
	/// replaces it.
	/// </summary>
	public CanalFormController(IAdsToastService toastService,
								ICanalFormFacade facade,
								IStringLocalizer<CanalsTranslation> trad,
								NavigationManager navigationManager) {
		_toastService = toastService ?? throw new ArgumentNullException("ToastService not injected");
		_facade = facade ?? throw new ArgumentNullException("Facade not injected");
		_trad = trad ?? throw new ArgumentNullException("Trad not ijected");
		_navigationManager = navigationManager ?? throw new ArgumentNullException("NavigationManager not ijected");
		EditModel = new CanalModel();
	}

	#region UI Section

	/// <summary>
	/// Writes all eight flags at once. Callers pass the current property for each flag they keep
	/// and a literal for each flag they change, so the argument order must match this parameter
	/// list exactly.
	/// </summary>
	private void SetUIFlags(bool mostrarSortirPopupVisible,
							bool mostrarEliminarModelPopupVisible,
							bool isEliminarModelButtonEnabled,
							bool isDirty,
							bool expandGroups,
							bool isLoadingForm,
							bool isValidationFlyoutOpen,
							bool isValidationFlyoutButtonVisible) {

		MostrarSortirPopupVisible = mostrarSortirPopupVisible;
		MostrarEliminarModelPopupVisible = mostrarEliminarModelPopupVisible;
		IsEliminarModelButtonEnabled = isEliminarModelButtonEnabled;
		IsDirty = isDirty;
		ExpandGroups = expandGroups;
		IsLoadingForm = isLoadingForm;
		IsValidationFlyoutOpen = isValidationFlyoutOpen;
		IsValidationFlyoutButtonVisible = isValidationFlyoutButtonVisible;
	}

	public bool GetIsFormReadOnly() => false;
	/// <summary>
	/// True only in Modificar, so the code can be typed for Alta and Clonar and is locked for an
	/// existing record.
	/// </summary>
	public bool GetIsCodiReadOnly() => _formAction == FormAction.Modificar;
	public bool GetCanSave() => IsDirty;
	/// <summary>
	/// Dependent tabs need a saved record, so they show only in Modificar. That includes the reload
	/// InitFormAsync does after a successful Alta or Clonar.
	/// </summary>
	public bool GetDependentTabsVisible() => _formAction == FormAction.Modificar;
	public bool GetTancarPopupVisible() => MostrarSortirPopupVisible;
	/// <summary>
	/// Both model accesses are null-conditional, so a null EditModel yields the translated label
	/// followed by ": " and " - " with empty values instead of throwing.
	/// </summary>
	public string SetejaToolbarTitle() => $"{this.BuscarTrad("Canal")}: {EditModel?.CodiCanal} - {EditModel?.NomEmpresa}";
	#endregion

	/* Inicilització del formulari */
	public async Task<bool> ValidaRegistreExisteixPerSessioAsync(Guid id) {
		return await _facade.ValidaRegistreExisteixPerSessioAsync(id);
	}

	/// <summary>
	/// Loading and group expansion are switched on before the awaits. The three branches below are
	/// mutually exclusive. If the action matches none of them, or the facade returns null, model
	/// stays null and the form closes instead of staying in its loading state.
	/// </summary>
	public async Task InitFormAsync(FormAction formAction, Guid id) {
		_formAction = formAction;
		SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					IsEliminarModelButtonEnabled,
					IsDirty,
					true,
					true,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);


		//load datasources combos
		PaisosDataSource = await _facade.PaisCmbDataAsync();
		CreditorsDataSource = await _facade.CreditorCmbDataAsync();
		TipusIvasDataSource = await _facade.TipusIvaCmbDataAsync();
		ClasseTercerEnumDataSource = await _facade.ClasseTercerEnumCmbDataAsync();

		CanalModel model = null;

		if(_formAction == FormAction.Alta) model = await InitAltaModelAsync();
		if(_formAction == FormAction.Modificar) model = await InitModificarModelAsync(id);
		if(_formAction == FormAction.Clonar) model = await InitClonarModelAsync(id);

		if(model != null) {
			EditModel = model;
			// RootModel is rebuilt from the new model, so its keys always describe the record just
			// loaded.
			RefreshRootModel();
			SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					IsEliminarModelButtonEnabled,
					IsDirty,
					ExpandGroups,
					false,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);
		}
		else {
			await CloseFormAsync();
		}
	}

	private async Task<CanalModel> InitAltaModelAsync() {
		var model = await _facade.InitAltaModelAsync();
		// Subscribes only to a real model. A null result is handled by InitFormAsync, which closes
		// the form.
		if(model != null) model.PropertyChanged += OnViewModelPropertyChangedEventHandler;
		return model;

	}

	private async Task<CanalModel> InitModificarModelAsync(Guid id) {
		var model = await _facade.InitModificarModelAsync(id);
		if(model != null) {
			model.PropertyChanged += OnViewModelPropertyChangedEventHandler;
			// The delete button is enabled here and nowhere else during loading, so only an
			// existing record loaded for Modificar can be deleted at first.
			CanEliminarModel();
		}
		return model;
	}

	private void CanEliminarModel() {
		SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					true,
					IsDirty,
					ExpandGroups,
					IsLoadingForm,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);
	}

	private async Task<CanalModel> InitClonarModelAsync(Guid id) {
		var model = await _facade.InitClonarModelAsync(id);
		if(model != null) {
			model.PropertyChanged += OnViewModelPropertyChangedEventHandler;
		}
		return model;
	}


	/// <summary>
	/// Any property change marks the form dirty and disables deletion. Deletion comes back only
	/// after a successful save.
	/// </summary>
	private async void OnViewModelPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
		SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					false,
					true,
					ExpandGroups,
					IsLoadingForm,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);
	}


	private void RefreshRootModel() {
		// CanalRootModel has init-only properties, so the keys are refreshed by replacing the
		// whole object rather than mutating it.
		this.RootModel = new CanalRootModel {
			PkeysDto = new() {
				CodiEmpresa = this.EditModel.CodiEmpresa,
				CodiCanal = this.EditModel.CodiCanal
			}
		};
	}



	/// <summary>
	/// On success the browser moves to the new record's URL and the controller re-initialises in
	/// Modificar with the returned Id, so later saves take the update path. A failure returns
	/// dbResult 0 with the facade's first message.
	/// </summary>
	private async Task<Result<int>> AltaNouModelHandlerAsync() {
		var response = await _facade.AltaModelAsync(this.EditModel);
		if(!response.Succeeded)
			return await Result<int>.FailAsync(dbResult: 0, message: response.Messages.FirstOrDefault());
		//cargo modelAfegit
		_navigationManager.NavigateTo($"/canal_form/{response.Data.Id}");
		//recargo el controlador para la edición
		await InitFormAsync(FormAction.Modificar, response.Data.Id);
		return await Result<int>.SuccessAsync(dbResult: 1, message: response.Messages.FirstOrDefault());

	}


	/// <summary>
	/// Returns dbResult 1 on success and 0 on failure. The first facade message becomes the toast
	/// text, or null when the facade sent no messages.
	/// </summary>
	private async Task<Result<int>> ModificarModelHandlerAsync() {
		var response = await _facade.ModificarModelAsync(this.EditModel);
		if(!response.Succeeded)
			return await Result<int>.FailAsync(dbResult: 0, message: response.Messages.FirstOrDefault());
		return await Result<int>.SuccessAsync(dbResult: 1, message: response.Messages.FirstOrDefault());
	}


	/// <summary>
	/// The old model's change handler is not removed here, and a null result keeps the current EditModel.
	/// </summary>
	private async Task RefreshModelModificatAsync(Guid id) {
		var model = await _facade.InitModificarModelAsync(id);

		if(model != null) {
			this.EditModel = model;
			this.EditModel.PropertyChanged += OnViewModelPropertyChangedEventHandler;
		}
	}


	private async Task<Result<int>> EliminarModelHandlerAsync() {
		// Deletes the record that EditModel identifies. Only the caller decides whether the form
		// closes.
		var response = await _facade.EliminarModelAsync(this.EditModel);
		if(!response.Succeeded)
			return await Result<int>.FailAsync(dbResult: 0, message: response.Messages.FirstOrDefault());
		return await Result<int>.SuccessAsync(dbResult: 1, message: response.Messages.FirstOrDefault());

	}



	private void DisplayToast(Result<int> result) {
		// Turns the Result into the description and level passed to the toast service.
		var toastModel = new ResultToastModel(result);

		_toastService.ShowToast(toastModel.ResultDescription, toastModel.AdsToastLevel);
	}

	#region FLYOUT y POP-UPS
	//Flyout toggles
	private async Task CloseFormAsync() {
		// Clears only the loading flag, so a form that fails to load does not leave a spinner
		// behind once navigation starts. The list URL carries reloadSettings=true in its query
		// string.
		SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					IsEliminarModelButtonEnabled,
					IsDirty,
					ExpandGroups,
					false,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);
		_navigationManager.NavigateTo($"/canals?reloadSettings=true");
		await Task.CompletedTask;
	}
	//Traduccions
	public string BuscarTrad(string trad) => _trad[trad];
	//Toggles del UI
	public void CanviarEstatGroups() => SetUIFlags(MostrarSortirPopupVisible,
													MostrarEliminarModelPopupVisible,
													IsEliminarModelButtonEnabled,
													IsDirty,
													!ExpandGroups,
													IsLoadingForm,
													IsValidationFlyoutOpen,
													IsValidationFlyoutButtonVisible);
	/// <summary>
	/// Flips the validation flyout open or shut and leaves every other flag as it is.
	/// </summary>
	public void CanviarEstatValidationFlyout() => SetUIFlags(MostrarSortirPopupVisible,
															MostrarEliminarModelPopupVisible,
															IsEliminarModelButtonEnabled,
															IsDirty,
															ExpandGroups,
															IsLoadingForm,
															!IsValidationFlyoutOpen,
															IsValidationFlyoutButtonVisible);
	public void TancarValidationFlyout() => SetUIFlags(MostrarSortirPopupVisible,
														MostrarEliminarModelPopupVisible,
														IsEliminarModelButtonEnabled,
														IsDirty,
														ExpandGroups,
														IsLoadingForm,
														false,
														IsValidationFlyoutButtonVisible);

	//Handlers propis del formulari, informació a usuari

	public async Task HandleValidSubmitAsync() {
		// A submit on an unchanged form does nothing and shows no toast.
		if(!IsDirty) return;
		// Hides the validation flyout and its toggle button before the save starts.
		SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					IsEliminarModelButtonEnabled,
					IsDirty,
					ExpandGroups,
					IsLoadingForm,
					false,
					false);

		//Alta
		var dbResult = new Result<int>();
		// Clonar is saved as a new record, through the same path as Alta.
		if(_formAction == FormAction.Alta || _formAction == FormAction.Clonar) {
			dbResult = await AltaNouModelHandlerAsync();
		}//Modificar
		else {
			dbResult = await ModificarModelHandlerAsync();
			// The record is reloaded only after a successful update, so a failed one keeps the
			// user's unsaved edits for a retry.
			if(dbResult.Succeeded) {
				await RefreshModelModificatAsync(EditModel.Id);
				RefreshRootModel();
			}
		}
		// A toast is shown for both success and failure.
		DisplayToast(dbResult);
		// Only success clears IsDirty and re-enables deletion. After a failure the form stays
		// dirty, so the user can correct the data and submit again.
		if(dbResult.Succeeded) {
			SetUIFlags(MostrarSortirPopupVisible,
						MostrarEliminarModelPopupVisible,
						true,
						false,
						ExpandGroups,
						IsLoadingForm,
						IsValidationFlyoutOpen,
						IsValidationFlyoutButtonVisible);
		}

	}

	public async Task HandleInvalidSubmitAsync() {
		// dbResult -1 marks a form-validation failure, which is separate from the 0 that a failed
		// facade call returns.
		var result = await Result<int>.FailAsync(dbResult: -1, message: _trad["Registre invàlid, revisa els camps!"]);

		DisplayToast(result);
		// Expands the groups and shows the flyout button so the invalid fields are easier to find.
		// The flyout's open state is left unchanged.
		SetUIFlags(MostrarSortirPopupVisible,
					MostrarEliminarModelPopupVisible,
					IsEliminarModelButtonEnabled,
					IsDirty,
					true,
					IsLoadingForm,
					IsValidationFlyoutOpen,
					true);
	}

	public async Task EliminarModelAsync() {

		// Only opens the confirmation popup. The delete itself runs in OnAcceptEliminarModelAsync.
		SetUIFlags(MostrarSortirPopupVisible,
					true,
					IsEliminarModelButtonEnabled,
					IsDirty,
					ExpandGroups,
					IsLoadingForm,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);
		await Task.CompletedTask;

	}

	public async Task OnAcceptEliminarModelAsync() {
		var result = await EliminarModelHandlerAsync();
		DisplayToast(result);
		// On failure the popup stays open and the form stays on the record after the error toast.
		if(result.Succeeded) {
			SetUIFlags(MostrarSortirPopupVisible,
						false,
						IsEliminarModelButtonEnabled,
						IsDirty,
						ExpandGroups,
						IsLoadingForm,
						IsValidationFlyoutOpen,
						IsValidationFlyoutButtonVisible);
			await CloseFormAsync();
		}
	}

	public async Task OnRejectEliminarModelAsync() {

		SetUIFlags(MostrarSortirPopupVisible,
					false,
					IsEliminarModelButtonEnabled,
					IsDirty,
					ExpandGroups,
					IsLoadingForm,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);
		await Task.CompletedTask;
	}

	public async Task TancarFormAsync() {
		//verifica si hi ha canvis per demanar confirmació
		if(IsDirty) {
			SetUIFlags(true, //pop-up sortir
						MostrarEliminarModelPopupVisible,
						IsEliminarModelButtonEnabled,
						IsDirty,
						ExpandGroups,
						IsLoadingForm,
						IsValidationFlyoutOpen,
						IsValidationFlyoutButtonVisible);
			await Task.CompletedTask;

		}
		else {
			await CloseFormAsync();
		}
	}

	public async Task OnAcceptTancarAsync() {
		// Confirming the exit discards any unsaved edits without saving them.
		await CloseFormAsync();
	}

	public async Task OnRejectTancarAsync() {
		SetUIFlags(false,//pop-up sortir
					MostrarEliminarModelPopupVisible,
					IsEliminarModelButtonEnabled,
					IsDirty,
					ExpandGroups,
					IsLoadingForm,
					IsValidationFlyoutOpen,
					IsValidationFlyoutButtonVisible);

		await Task.CompletedTask;

	}
	#endregion

	/* Dropdownlists */

	public async Task OnSelectedPaisEventHandlerAsync(PaisMinimalRes pais) {
		await Task.CompletedTask;
		// A null selection is ignored, so the model keeps the previously chosen country.
		if(pais != null) {
			EditModel.Pais = pais;
		}
	}

	public async Task OnDropDownPaisVisibleChangedAsync(bool value) {
		// The list is fetched again each time the dropdown opens (value true), so new countries
		// appear without reloading the form. Closing the dropdown does nothing.
		if(value) {
			this.PaisosDataSource = await _facade.PaisCmbDataAsync();
		}
	}

	public async Task OnDropDownCreditorVisibleChangedAsync(bool value) {
		if(value) {
			this.CreditorsDataSource = await _facade.CreditorCmbDataAsync();
		}
	}

	public async Task OnDropDownTipusIvaVisibleChangedAsync(bool value) {
		if(value) {
			this.TipusIvasDataSource = await _facade.TipusIvaCmbDataAsync();
		}
	}

	public async Task OnDropDownClasseVisibleChangedAsync(bool value) {
		if(value) {
			this.ClasseTercerEnumDataSource = await _facade.ClasseTercerEnumCmbDataAsync();
		}
	}
	#region IDisposable

	private bool _disposed = false;

	/// <summary>
	/// Only the managed path (disposing true) unsubscribes from EditModel. The finalizer path only
	/// marks the object as disposed, and the flag makes repeated calls do nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing) {
		if(!_disposed) {
			if(disposing) {
				if(EditModel != null) {
					EditModel.PropertyChanged -= OnViewModelPropertyChangedEventHandler;
				}
			}
			_disposed = true;
		}
	}
	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	~CanalFormController() {
		Dispose(false);
	}
	#endregion
}
