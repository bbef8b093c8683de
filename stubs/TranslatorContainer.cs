// Stand-in for the client of the Microsoft Translator service on the Azure DataMarket. That service
// is retired and not reachable here, so this class answers from a short fixed language list and
// marks the text with the target code instead of translating it. No network, no files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Microsoft
{
    public class TranslatorContainer
    {
        private static readonly string[] languageCodes = { "en", "de", "fr", "es", "it", "nl", "zh-CHS" };

        private readonly Uri serviceRoot;

        /// <param name="serviceRoot">Kept, never dialled</param>
        public TranslatorContainer(Uri serviceRoot)
        {
            this.serviceRoot = serviceRoot;
        }

        /// <summary>Kept and not checked</summary>
        public ICredentials Credentials { get; set; }

        public Query<Language> GetLanguagesForTranslation()
        {
            return new Query<Language>(() => languageCodes.Select(c => new Language { Code = c }));
        }

        /// <summary>Throws for a language that is not in the list, as the service's error would.</summary>
        public Query<Translation> Translate(string text, string to, string from)
        {
            return new Query<Translation>(() =>
            {
                foreach (string code in new[] { to, from })
                {
                    if (!languageCodes.Contains(code))
                    {
                        throw new ArgumentException("Language not supported: " + code);
                    }
                }
                return new[] { new Translation { Text = "[" + to + "] " + text } };
            });
        }

        public class Query<T>
        {
            private readonly Func<IEnumerable<T>> run;

            public Query(Func<IEnumerable<T>> run)
            {
                this.run = run;
            }

            public IEnumerable<T> Execute()
            {
                return run();
            }
        }
    }

    public class Language
    {
        public string Code { get; set; }
    }

    public class Translation
    {
        public string Text { get; set; }
    }
}
