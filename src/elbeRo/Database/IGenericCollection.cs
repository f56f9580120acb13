/*
 * Contract that exposes the Type of asset a collection holds.
 */
using System;

namespace elbeRo.Database{
	public interface IGenericCollection {
		Type AssetType { get; }
	}
}
