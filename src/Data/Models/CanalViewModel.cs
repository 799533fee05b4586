/*
 * Plain data holder for a canal code and an optional, nullable name.
 */
using System.ComponentModel.DataAnnotations;

namespace MyApp.Canals.StdFormPlugin.Data.Models;

public class CanalViewModel
{
	public int CodiCanal { get; set; }

    public string? NomCanal { get; set; }
}
