/*
 * An immutable record that carries the channel's key request, built from the company and channel
 * codes.
 */
using MyApp.Canals.StdSharedPlugin.Data.Requests;

namespace MyApp.Canals.StdFormPlugin.Data.Models;

public record CanalRootModel {
	public CanalPkeysReq PkeysDto { get; init; }
}
