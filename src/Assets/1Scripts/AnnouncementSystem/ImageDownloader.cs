/*
 * Fetches an image by URL as a Texture2D or Sprite. It first reads a PNG cached under
 * Application.persistentDataPath and downloads only when that read fails. GetTextureStream tries
 * the disk first. A missing directory, a missing file or an isolated storage error becomes an
 * error notification, and the Catch operators replace it with a download followed by a save to the
 * same cache path. Load and save both derive the file name from the URL with
 * ReplaceSpecialCharacterWithDashAndChangeExtension, so they agree on it. Progress reaches
 * onProgress only while a download runs.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using UnityEngine;
using UniRx;

/// <summary>
/// Image Downloader
/// </summary>
public class ImageDownloader
{
    /// <summary>
    /// Load Texture As Sprite
    /// </summary>
    /// <param name="url">URL.</param>
    public IObservable<Sprite> LoadSpriteFromCacheOrDownload(string url, Action<float> onProgress = null)
    {
        // Each texture from the cache-or-download stream is wrapped in a sprite, and the result
        // selector keeps only the sprite.
        return Observable.SelectMany(
            GetTextureStream(url, onProgress),
            texture =>
            {
                return
                    LoadTextureAsSprite(texture);
            },
            (texture, sprite) => sprite
        );
    }

    public IObservable<Texture2D> LoadTextureFromCacheOrDownload(string url, Action<float> onProgress = null)
    {
        // Passes the cache-or-download textures through unchanged.
        return GetTextureStream(url, onProgress)
            .Select(
            texture =>
            {
                return texture;
            }
        );
    }

    private IObservable<Texture2D> GetTextureStream(string url, Action<float> onProgress)
    {
        // Only these three exception types fall back to downloading. LoadTextureFromDisk turns
        // them into Observable.Throw so these Catch operators can see them; any other exception
        // from the disk read escapes this call synchronously instead.
        return LoadTextureFromDisk(url, onProgress)
            .Catch((DirectoryNotFoundException ex) =>
                GetTextureFallbackQuery(url, onProgress)
            )
            .Catch((IsolatedStorageException ex) =>
                GetTextureFallbackQuery(url, onProgress)
            )
            .Catch((FileNotFoundException ex) =>
                GetTextureFallbackQuery(url, onProgress)
            )
        ;
    }

    private IObservable<Texture2D> GetTextureFallbackQuery(string url, Action<float> onProgress)
    {
        // Downloads the image, writes it to the cache, and then emits the same texture object.
        return Observable.SelectMany(
            DownloadTexture(url, onProgress),
            download =>
            {
                return
                    SaveTextureToDisk(url, download);
            },
            (download, save) => save
        );
    }

    private IObservable<Sprite> LoadTextureAsSprite(Texture2D texture)
    {
        // The Rect covers the whole texture, and Vector2.zero puts the pivot at the bottom-left
        // corner.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        return Observable.Return(sprite);
    }

    private IObservable<Texture2D> LoadTextureFromDisk(string url, Action<float> onProgress)
    {
        var remapURL = ReplaceSpecialCharacterWithDashAndChangeExtension(url);
        // Uses the same name mapping as SaveTextureToDisk, so an image saved earlier is found here
        // on the next load.
        var path = Path.Combine(Application.persistentDataPath, remapURL);
        try
        {
            var data = File.ReadAllBytes(path);
            // LoadImage resizes this 1x1 placeholder to the decoded image's own dimensions.
            var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            texture.LoadImage(data);
            Debug.Log("Texture found in disk, returning texture");
            return Observable.Return(texture);
        }
        catch (DirectoryNotFoundException ex)
        {
            Debug.Log("Texture Not Found");
            return Observable.Throw<Texture2D>(ex);

        }
        catch (IsolatedStorageException storageEx)
        {
            Debug.Log("Texture Not Found");
            return Observable.Throw<Texture2D>(storageEx);
        }
        catch (FileNotFoundException noFileEx)
        {
            Debug.LogError("Texture Not Found");
            return Observable.Throw<Texture2D>(noFileEx);
        }
    }

    private IObservable<Texture2D> DownloadTexture(string url, Action<float> onProgress)
    {
        // ObservableWWW reports progress through this notifier, which forwards it to onProgress
        // when one is given.
        var scheduleNotifier = new ScheduledNotifier<float>();
        IDisposable disposable = null;
        if (onProgress != null)
        {
            disposable = scheduleNotifier.Subscribe(onProgress);
            scheduleNotifier.Subscribe(onProgress);
        }

        // Observable.Create defers the request: nothing downloads until the stream is subscribed,
        // and each subscription starts its own request.
        return Observable.Create<Texture2D>
        (
            (obs) =>
            {
                Debug.Log("Downloading Texture");
                var wwwObservable = ObservableWWW.GetWWW(url, progress: scheduleNotifier)
                    .Subscribe(
                        (res) =>
                        {
                            Debug.Log("Download Completed");
                            // Emits the downloaded texture, then completes, so the SelectMany in
                            // GetTextureFallbackQuery saves it exactly once.
                            obs.OnNext(res.texture);
                            obs.OnCompleted();
                        },
                        (ex) =>
                        {
                            if (ex is WWWErrorException)
                            {
                                Debug.LogError("Texture Link Not Found : " + url + "\n" + ((WWWErrorException)ex).StatusCode + "\n" + ((WWWErrorException)ex).RawErrorMessage);
                            }
                            // Every error, whether logged above or not, is passed on to the
                            // subscriber.
                            obs.OnError(ex);
                        }
                    )
                ;
                return Disposable.Empty;
            });
    }

    private IObservable<Texture2D> SaveTextureToDisk(string url, Texture2D texture)
    {
        Debug.Log("Saving texture to disk");
        var remapURL = ReplaceSpecialCharacterWithDashAndChangeExtension(url);
        // Always encodes as PNG, whatever the source format, which matches the .png name produced
        // by the remap.
        var pngTexture = texture.EncodeToPNG();
        var path = Path.Combine(Application.persistentDataPath, remapURL);
        try
        {
            File.WriteAllBytes(path, pngTexture);
            Debug.Log("Success saving texture to disk");
        }
        catch (Exception ex)
        {
            Debug.Log("Failed saving texture to disk");
            Debug.LogException(ex);
        }
        // Emits the texture even when the write failed, so a failed save only means the image is
        // downloaded again next time.
        return Observable.Return(texture);
    }

    private string ReplaceSpecialCharacterWithDashAndChangeExtension(string input)
    {
        // Example: "img/a.jpg" becomes "img-a.png". Each colon also becomes a dash, and ".jpg" is
        // replaced wherever it appears in the string.
        var charRemap = input.Replace('/', '-').Replace('/', '-');
        charRemap = charRemap.Replace(".jpg", ".png");
        charRemap = charRemap.Replace(":", "-");
        return charRemap;
    }
}
