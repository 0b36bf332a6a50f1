/*
 * Asks a Computer Vision client for the Adult visual feature only, for an image given either as a
 * stream or as a URL. Both entry points hand their call to Analyse, which turns a service error
 * response or an HTTP failure into null.
 */
using Microsoft.Azure.CognitiveServices.Vision.ComputerVision;
using Microsoft.Azure.CognitiveServices.Vision.ComputerVision.Models;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace RateMyPicture.Services
{
    /// <summary>
    /// Asks Computer Vision for the adult-content verdict of a picture; null when no analysis came
    /// back.
    /// </summary>
    public class ComputerVisionService
    {
        /// <summary>
        /// This is read in the constructor, so a change reaches only services created afterwards.
        /// Program.Start sets it to the backend URL without its trailing '/'.
        /// </summary>
        public static string Endpoint = "https://vision.example/";

        static readonly List<VisualFeatureTypes?> Features = new List<VisualFeatureTypes?> { VisualFeatureTypes.Adult };

        readonly ComputerVisionClient client;

        public ComputerVisionService(string apiKey)
        {
            client = new ComputerVisionClient(new ApiKeyServiceClientCredentials(apiKey)) { Endpoint = ComputerVisionService.Endpoint };
        }

        public Task<ImageAnalysis> AnalyseImageStreamAsync(Stream imageStream) =>
            Analyse(() => client.AnalyzeImageInStreamAsync(imageStream, Features));

        public Task<ImageAnalysis> AnalyseImageUrlAsync(string imageUrl) =>
            Analyse(() => client.AnalyzeImageAsync(imageUrl, Features));

        /// <summary>
        /// Any other exception, such as a cancellation, still reaches the caller.
        /// </summary>
        static async Task<ImageAnalysis> Analyse(System.Func<Task<ImageAnalysis>> call)
        {
            try
            {
                return await call();
            }
            catch (ComputerVisionErrorResponseException)
            {
                return null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }
    }
}
