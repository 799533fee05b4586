// Stand-in for the product's MyApp.Common package: result wrapper, enums, toast service.
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using MyApp.Common.Enums;
using MyApp.Common.Services;
using MyApp.Common.Wrapper;

namespace MyApp.Common.Wrapper
{
    /// <summary>Outcome of an operation: success flag, database result code, messages and data.</summary>
    public class Result<T>
    {
        public bool Succeeded { get; set; }
        public int DbResult { get; set; }
        public List<string> Messages { get; set; } = new();
        public T Data { get; set; } = default!;

        public static Task<Result<T>> SuccessAsync(int dbResult, string message, T data = default!)
            => Task.FromResult(new Result<T> { Succeeded = true, DbResult = dbResult, Messages = { message }, Data = data });

        public static Task<Result<T>> FailAsync(int dbResult, string message, T data = default!)
            => Task.FromResult(new Result<T> { Succeeded = false, DbResult = dbResult, Messages = { message }, Data = data });
    }
}

namespace MyApp.Common.Enums
{
    public enum FormAction { Alta, Modificar, Clonar }

    public enum ClasseTercerEnum
    {
        [Display(Name = "Client")] Client = 1,
        [Display(Name = "Proveïdor")] Proveidor = 2,
    }

    public record ClasseTercerTypeWrapper
    {
        public ClasseTercerEnum Type { get; init; }
        public string DisplayText { get; init; } = string.Empty;
    }
}

namespace MyApp.Common.Extensions
{
    public static class EnumExtensions
    {
        public static T GetAttribute<T>(this Enum value) where T : Attribute
            => value.GetType().GetField(value.ToString())!.GetCustomAttribute<T>()!;
    }
}

namespace MyApp.Common.Services
{
    public enum AdsToastLevel { Success, Error }

    public interface IAdsToastService
    {
        event Action<string, AdsToastLevel>? OnShow;
        void ShowToast(string message, AdsToastLevel level);
    }

    /// <summary>Hands each toast to the AdsToast component of the page.</summary>
    public class AdsToastService : IAdsToastService
    {
        public event Action<string, AdsToastLevel>? OnShow;
        public void ShowToast(string message, AdsToastLevel level) => OnShow?.Invoke(message, level);
    }
}

namespace MyApp.Common.Data.Models
{
    /// <summary>Toast text and level of a result: a non-positive dbResult is a failure.</summary>
    public class ResultToastModel(Result<int> result)
    {
        public string ResultDescription { get; } = result.Messages.FirstOrDefault() ?? string.Empty;
        public AdsToastLevel AdsToastLevel { get; } = result.DbResult > 0 ? AdsToastLevel.Success : AdsToastLevel.Error;
    }
}
