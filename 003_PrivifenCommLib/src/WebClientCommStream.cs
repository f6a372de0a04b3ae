using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Cache;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace Privifen.CommLib
{
    /// <summary>
    /// Web client file comm stream. Used for tx only file based transfer.
    /// </summary>
    [Serializable]
    public class WebClientCommStream : FileCommStream, ISerializable, IEquatable<WebClientCommStream> 
    {
        /// <summary>
        /// Web Client username
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Web Client password 
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WebClientCommStream() 
            : base()
        {
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="path">File path.</param>
        public WebClientCommStream(Uri path) 
            : base(path)
        {
        }

        /// <summary>
        /// Writes bytes to the <see cref="FilePath" />.
        /// Spawns a background task that uploads the byte buffer to the file path using a web client.
        /// Runs async with an immediate return.
        /// </summary>
        /// <param name="ertdBuffer">Any data to write.</param>
        /// <returns>Trues if the write was successfully queued.</returns>
        protected override bool WriteBytes(byte[] ertdBuffer)
        {
            this.OnTxActivity(this.SourceName);
            // The upload runs on the thread pool and the method returns true at once; failures
            // show up only through OnError, and the finally-less task has no ordering between
            // concurrent writes.
            Task.Run((Action)(() =>
            {
                try
                {
                    using (var webClient = new WebClient())
                    {
                        // NoCacheNoStore keeps a cached copy from being returned for or kept after
                        // the transfer.
                        webClient.CachePolicy = (RequestCachePolicy)new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                        IWebProxy webProxy = WebRequest.DefaultWebProxy;
                        // This sets credentials on the shared process-wide default proxy, which
                        // affects every other user of WebRequest.DefaultWebProxy. It throws if no
                        // default proxy is set, and that error is reported through the catch
                        // blocks.
                        webProxy.Credentials = (ICredentials)CredentialCache.DefaultNetworkCredentials;
                        webClient.Proxy = webProxy;

                        // The stream's own credentials go to the target server, separate from the
                        // proxy's network credentials.
                        webClient.Credentials = (ICredentials)new NetworkCredential(this.Username, this.Password);
                        webClient.UploadData(this.FilePath, ertdBuffer);
                    }

                    this.OnTxActivity(this.SourceName);
                }
                catch (ArgumentNullException ane)
                {
                    var msg = BuildAndLogExceptionString(ane, $"Failed to write file to WebClient ({this.FilePath.ToString()})");
                    this.OnError(msg, this.SourceName, (Exception)null);
                }
                catch (WebException we)
                {
                    var msg = BuildAndLogExceptionString(we, $"Failed to write file to WebClient ({this.FilePath.ToString()})");
                    this.OnError(msg, this.SourceName, (Exception)null);
                }
                catch (Exception ex)
                {
                    var msg = BuildAndLogExceptionString(ex, $"Failed to write file to WebClient ({this.FilePath.ToString()})");
                    this.OnError(msg, this.SourceName, (Exception)null);
                }
            }));

            return true;
        }

        /// <summary>
        /// Reads data from <see cref="FilePath" /> using a <see cref="WebClient" />.
        /// Queues data to the receive buffer.
        /// </summary>
        /// <exception cref="WebException">Error reading file.</exception>
        /// <exception cref="Exception">Error reading file.</exception>
        protected override void ReadFile()
        {
            try
            {
                var data = ReadWebClientFileAsBytes();

                //issue transparent protocol receive callback, string source is the file name so support multiple file reads
                this.QueueReceiveData(data, 0, data.Length, FilePath.AbsolutePath.ToString());
            }
            //log and keep throwing
            catch (WebException wex)
            {
                string message = BuildAndLogExceptionString(wex, $"Failed to read file from WebClient webclient");
                OnError(message, SourceName, null);
                throw;
            }
            catch (Exception ex)
            {
                string message = BuildAndLogExceptionString(ex, $"Failed to read file");
                OnError(message, SourceName, null);
                throw;
            }
        }

        /// <summary>
        /// Precondition check to attempt a write. Any base validation should be complete before implementing.
        /// Base does a Null reference check on <see cref="FilePath" />.
        /// </summary>
        /// <returns>True if valid.</returns>
        protected override bool ValidatePath()
        {
            // No extra check is made here; the base's null check on FilePath still applies.
            return true;
        }

        /// <inheritdoc/>
        public override byte[] TestConfiguredFilePath()
        {
            return ReadWebClientFileAsBytes();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // This compares the credentials as well as the base fields, so two streams with the
            // same path but different logins are not equal.
            return obj is WebClientCommStream ertd
                && base.Equals(obj)
                && this.Password == ertd.Password
                && this.Username == ertd.Username;
        }

        /// <inheritdoc />
        public bool Equals(WebClientCommStream other)
        {
            return other != null
                && base.Equals(other)
                && this.Username == other.Username
                && this.Password == other.Password;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            var hashCode = 999994367;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode((this.Username));
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode((this.Password));
            return hashCode;
        }

        /// <summary>
        /// Redurns a byte buffer of the web file data.
        /// </summary>
        /// <returns>Bytes.</returns>
        private byte[] ReadWebClientFileAsBytes()
        {
            byte[] data;
            using (var webClient = new WebClient())
            {
                webClient.CachePolicy = (RequestCachePolicy)new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);

                IWebProxy webProxy = WebRequest.DefaultWebProxy;
                webProxy.Credentials = (ICredentials)CredentialCache.DefaultNetworkCredentials;
                webClient.Proxy = webProxy;

                webClient.Credentials = (ICredentials)new NetworkCredential(this.Username, this.Password);
                // The encoding only affects WebClient's string methods; DownloadData returns the
                // raw bytes.
                webClient.Encoding = this.TextEncoding;
                data = webClient.DownloadData(FilePath);
            }

            return data;
        }

        /// <summary>
        /// Equals operator.
        /// </summary>
        /// <param name="left">left side object.</param>
        /// <param name="right">right side object.</param>
        /// <returns>Equal if true</returns>
        public static bool operator ==(WebClientCommStream left, WebClientCommStream right)
        {
            // This goes through the typed Equals, which handles null on either side without a
            // dereference.
            return EqualityComparer<WebClientCommStream>.Default.Equals(left, right);
        }

        /// <summary>
        /// Not operator.
        /// </summary>
        /// <param name="left">left side object.</param>
        /// <param name="right">right side object.</param>
        /// <returns>Equal if true</returns>
        public static bool operator !=(WebClientCommStream left, WebClientCommStream right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Deserializer.
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected WebClientCommStream(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.Username = (string)info.GetValue("Username", typeof(string));
            this.Password = (string)info.GetValue("Password", typeof(string));
        }

        /// <inheritdoc/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);

            // Both credentials are written as plain strings into the serialized data.
            info.AddValue("Username", this.Username);
            info.AddValue("Password", this.Password);
        }
    }
}
