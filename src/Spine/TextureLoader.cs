namespace Spine {
	/// <summary>Loads and unloads textures for the AtlasPages in an Atlas.</summary>
	/// <seealso cref="TextureLoader"/>
	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		/// <summary>
		/// The texture arrives as object, so implementations must cast it to their own type.
		/// </summary>
		void Unload (object texture);
	}
}
