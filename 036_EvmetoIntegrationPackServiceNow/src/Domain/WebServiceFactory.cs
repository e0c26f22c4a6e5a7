using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Microsoft.CSharp;
using Microsoft.Web.Services3;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class WebServiceFactory
    {
        /// <summary>
        /// Protocol name given to the importer, so it generates a SOAP client rather than an HTTP
        /// GET or POST one.
        /// </summary>
        const string SoapProtocol = "Soap";
        const string UserAgent = "Evmeto";
        /// <summary>
        /// OutputDir is the folder of AssemblyPath, and SourceDir is the folder this assembly was
        /// loaded from, where optional DLLs are copied from. For example, an AssemblyPath of
        /// C:\cache\sn.dll gives an OutputDir of C:\cache.
        /// </summary>
        public WebServiceFactory(Uri uri, NetworkCredential networkCredential, string assemblyPath)
        {
            WsdlUri = uri;
            Credentials = networkCredential;
            AssemblyPath = assemblyPath;
            OutputDir = Path.GetDirectoryName(AssemblyPath);
            SourceDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Leaves WsdlUri, Credentials and both paths null; being get-only, they can't be assigned
        /// afterwards.
        /// </summary>
        public WebServiceFactory()
        {
        }

        public Uri WsdlUri { get; }
        public string SourceDir { get; }
        public string OutputDir { get; }
        public string AssemblyPath { get; }
        public NetworkCredential Credentials { get; }
        /// <summary>
        /// When true, the generated client derives from WebServicesClientProtocol instead of
        /// getting the GetWebRequest override.
        /// </summary>
        public bool IsWsSecurityEnabled { get; set; }
        /// <summary>
        /// When true, the generated client captures the raw response XML through XmlReaderSpy and
        /// exposes it as an Xml property.
        /// </summary>
        public bool EnableTracing { get; set; }

        /// <summary>
        /// Every exception is replaced by one ApplicationException built from its message only, so
        /// the inner exception and stack trace are not carried along.
        /// </summary>
        public Assembly BuildWebService()
        {
            try
            {
                return BuildWebReference();
            }
            catch (Exception e)
            {
                throw BuildWebServiceException(e.Message);
            }
        }

        Exception BuildWebServiceException(string details)
        {
            return new ApplicationException(
                $"Failed to load Service-now.com web reference {AssemblyPath}. Verify that your Service-now.com connection options are correct. {details}");
        }

        Assembly BuildWebReference()
        {
            // Downloading and parsing must finish before compiling, since the importer built here
            // is the input to BuildAssembly.
            ServiceDescriptionImporter importer = ReadServiceDescription(WsdlUri);
            return BuildAssembly(importer);
        }

        ServiceDescriptionImporter ReadServiceDescription(Uri address)
        {
            // Timeout is in milliseconds, so 500000 allows 500 seconds for the WSDL download.
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(address);
            request.ProtocolVersion = HttpVersion.Version11;
            request.Credentials = Credentials;
            request.UserAgent = "Evmeto Integration for ServiceNow";
            request.Timeout = 500000;
            // The reader, stream and response are disposed in reverse order after
            // ServiceDescription.Read has consumed the whole document.
            using (var response = (HttpWebResponse) request.GetResponse())
            using (var stream = response.GetResponseStream())
            using (var reader = XmlReader.Create(stream))
            {
                return BuildServiceDescriptionImporter(reader);
            }
        }

        /// <summary>
        /// Client style asks for proxy classes, and GenerateProperties makes the generated data
        /// types use properties instead of public fields.
        /// </summary>
        static ServiceDescriptionImporter BuildServiceDescriptionImporter(XmlReader reader)
        {
            var description = ServiceDescription.Read(reader);
            var importer = new ServiceDescriptionImporter
            {
                ProtocolName = SoapProtocol,
                Style = ServiceDescriptionImportStyle.Client,
                CodeGenerationOptions = System.Xml.Serialization.CodeGenerationOptions.GenerateProperties
            };
            // No app settings key or base URL is passed, so the endpoint comes from the WSDL
            // itself.
            importer.AddServiceDescription(description, null, null);
            return importer;
        }

        Assembly BuildAssembly(ServiceDescriptionImporter importer)
        {
            // Runs first so OutputDir exists and the optional DLLs sit beside the output before
            // the compiler looks for them.
            InitCacheDirectory();

            var codeNamespace = new CodeNamespace();
            var codeCompileUnit = new CodeCompileUnit();
            codeCompileUnit.Namespaces.Add(codeNamespace);

            // Any warning flag, even one that would not stop code generation, aborts the build.
            ServiceDescriptionImportWarnings warnings = importer.Import(codeNamespace, codeCompileUnit);
            if (warnings != 0)
            {
                throw new ApplicationException("Failed to import service description");
            }
            // Asks the C# provider for the v4.0 compiler.
            var provider = new CSharpCodeProvider(new Dictionary<string, string>
            {
                {"CompilerVersion", "v4.0"}
            });
            // The optional references are full paths into OutputDir, matching what
            // InitCacheDirectory copied there.
            var references = new List<string> { "System.Web.Services.dll", "System.Xml.dll" };
            if (EnableTracing)
            {
                // Evmeto.IntegrationPack.ServiceNow.ClientUtils contains a custom XmlReaderSpy class that can capture the raw XML.
                references.Add(Path.Combine(OutputDir, "Evmeto.IntegrationPack.ServiceNow.ClientUtils.dll"));
            }
            if (IsWsSecurityEnabled)
            {
                references.Add(Path.Combine(OutputDir, "Microsoft.Web.Services3.dll"));
            }

            // Setting OutputAssembly writes the compiled DLL to disk at AssemblyPath rather than
            // keeping it only in memory.
            var compilerParameters = new CompilerParameters(references.ToArray())
            {
                OutputAssembly = AssemblyPath
            };

            // Must run after Import, because it searches the types that Import generated.
            ModifyCodeCompileUnit(codeCompileUnit);

            CompilerResults results = provider.CompileAssemblyFromDom(compilerParameters, new[] { codeCompileUnit });

            // On errors, all error texts are joined one per line into the thrown message;
            // otherwise the loaded assembly is returned.
            return results.Errors.HasErrors
                ? throw new ApplicationException(string.Join(Environment.NewLine,
                    results.Errors.Cast<CompilerError>().Select(x => x.ErrorText)))
                : results.CompiledAssembly;
        }

        /// <summary>
        /// Creates OutputDir if needed, then copies each DLL the chosen flags will reference.
        /// </summary>
        void InitCacheDirectory()
        {
            if (!Directory.Exists(OutputDir))
            {
                Directory.CreateDirectory(OutputDir);
            }

            if (EnableTracing)
            {
                CopySourceFileToCacheDir("Evmeto.IntegrationPack.ServiceNow.ClientUtils.dll");
            }

            if (IsWsSecurityEnabled)
            {
                CopySourceFileToCacheDir("Microsoft.Web.Services3.dll");
            }
        }

        /// <summary>
        /// An existing file at the destination is left as is, so an older copy is not replaced.
        /// </summary>
        void CopySourceFileToCacheDir(string fileName)
        {
            var destination = Path.Combine(OutputDir, fileName);
            if (File.Exists(destination))
            {
                return;
            }
            File.Copy(Path.Combine(SourceDir, fileName), destination);
        }

        /// <summary>
        /// Adds the System.Net import, then takes one of two paths. With WS-Security on, it
        /// replaces the client's base type with WebServicesClientProtocol and skips the
        /// GetWebRequest override; otherwise it adds that override. Tracing then adds its import,
        /// the _xmlSpy field, the Xml property and the GetReaderForMessage override.
        /// </summary>
        void ModifyCodeCompileUnit(CodeCompileUnit codeCompileUnit)
        {
            CodeNamespace codeNamespace = GetServiceNowClientNamespace(codeCompileUnit);
            codeNamespace.Imports.Add(new CodeNamespaceImport("System.Net"));

            CodeTypeDeclaration typeDeclaration = GetServiceNowClientDeclaration(codeNamespace);

            if (IsWsSecurityEnabled)
            {
                codeNamespace.Imports.Add(new CodeNamespaceImport("Microsoft.Web.Services3"));

                typeDeclaration.BaseTypes.Clear();
                typeDeclaration.BaseTypes.Add(new CodeTypeReference(typeof(WebServicesClientProtocol)));
            }
            else
            {
                OverrideGetWebRequestMethod(typeDeclaration);
            }

            if (EnableTracing)
            {
                codeNamespace.Imports.Add(new CodeNamespaceImport("Evmeto.IntegrationPack.ServiceNow.ClientUtils"));
                UpdateMembers(typeDeclaration);
                OverrideGetReaderForMessageMethod(typeDeclaration);
            }
        }

        /// <summary>
        /// Returns the first namespace holding a type whose name starts with "ServiceNow_". If
        /// there is none, it throws ArgumentException, which BuildWebService rewraps.
        /// </summary>
        static CodeNamespace GetServiceNowClientNamespace(CodeCompileUnit codeCompileUnit)
        {
            foreach (CodeNamespace codeNamespace in codeCompileUnit.Namespaces)
            {
                foreach (CodeTypeDeclaration type in codeNamespace.Types)
                {
                    if (type.Name.StartsWith("ServiceNow_"))
                    {
                        return codeNamespace;
                    }
                }
            }
            throw new ArgumentException("ServiceNow SOAP client was not found.");
        }

        /// <summary>
        /// If several types match, the first in declaration order is the one modified.
        /// </summary>
        static CodeTypeDeclaration GetServiceNowClientDeclaration(CodeNamespace codeNamespace)
        {
            foreach (CodeTypeDeclaration type in codeNamespace.Types)
            {
                if (type.Name.StartsWith("ServiceNow_"))
                {
                    return type;
                }
            }
            throw new ArgumentException("ServiceNow SOAP client was not found.");
        }

        /// <summary>
        /// Generates a private XmlReaderSpy _xmlSpy field and a public string Xml property whose
        /// getter returns this._xmlSpy.Xml.
        /// </summary>
        static void UpdateMembers(CodeTypeDeclaration codeTypeDeclaration)
        {
            var field = new CodeMemberField(new CodeTypeReference("XmlReaderSpy"), "_xmlSpy")
            {
                Attributes = MemberAttributes.Private
            };
            codeTypeDeclaration.Members.Add(field);

            var property = new CodeMemberProperty
            {
                // Property 'Xml' is defined in Evmeto.IntegrationPack.ServiceNow.ClientUtils.XmlReaderSpy
                Attributes = MemberAttributes.Public,
                Name = "Xml",
                Type = new CodeTypeReference(typeof(string))
            };
            property.GetStatements.Add(new CodeMethodReturnStatement(
                new CodePropertyReferenceExpression(
                    new CodePropertyReferenceExpression(
                        new CodeThisReferenceExpression(), "_xmlSpy"), "Xml")));
            codeTypeDeclaration.Members.Add(property);
        }

        /// <summary>
        /// Generates a protected override GetReaderForMessage(message, bufferSize) that wraps the
        /// base reader in a new XmlReaderSpy, stores it in _xmlSpy and returns it. Each response
        /// replaces the spy, so Xml reflects the latest message.
        /// </summary>
        static void OverrideGetReaderForMessageMethod(CodeTypeDeclaration codeTypeDeclaration)
        {
            var method = new CodeMemberMethod
            {
                Name = "GetReaderForMessage",
                ReturnType = new CodeTypeReference(typeof(XmlReader)),
                Attributes = MemberAttributes.Family |
                             MemberAttributes.Override
            };
            method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(SoapClientMessage), "message"));
            method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(int), "bufferSize"));

            method.Statements.Add(new CodeAssignStatement(
                new CodePropertyReferenceExpression(
                    new CodeThisReferenceExpression(), "_xmlSpy"),
                new CodeObjectCreateExpression(new CodeTypeReference("XmlReaderSpy"),
                    new CodeMethodInvokeExpression(
                        new CodeBaseReferenceExpression(), "GetReaderForMessage",
                        new CodeArgumentReferenceExpression("message"),
                        new CodeArgumentReferenceExpression("bufferSize")))));

            method.Statements.Add(
                new CodeMethodReturnStatement(new CodeVariableReferenceExpression("_xmlSpy")));
            codeTypeDeclaration.Members.Add(method);
        }

        /// <summary>
        /// Generates a protected override GetWebRequest(uri) that casts the base request to
        /// HttpWebRequest, sets HTTP/1.1, KeepAlive false and the user agent, then returns it.
        /// </summary>
        static void OverrideGetWebRequestMethod(CodeTypeDeclaration codeTypeDeclaration)
        {
            var method = new CodeMemberMethod
            {
                Name = "GetWebRequest",
                ReturnType = new CodeTypeReference(typeof(WebRequest)),
                Attributes = MemberAttributes.Family |
                             MemberAttributes.Override
            };
            method.Parameters.Add(new CodeParameterDeclarationExpression(typeof(Uri), "uri"));
            method.Statements.Add(
              new CodeVariableDeclarationStatement(
                 typeof(HttpWebRequest),
                 "request",
                 new CodeCastExpression(
                    "HttpWebRequest",
                    new CodeMethodInvokeExpression(
                       new CodeBaseReferenceExpression(),
                       "GetWebRequest", new CodeArgumentReferenceExpression("uri")))));

            method.Statements.Add(
               new CodeAssignStatement(
                  new CodePropertyReferenceExpression(
                     new CodeVariableReferenceExpression("request"),
                     "ProtocolVersion"),
                  new CodePropertyReferenceExpression(
                     new CodeTypeReferenceExpression(typeof(HttpVersion)),
                     "Version11")));

            // With KeepAlive false, each call opens a new connection instead of reusing a pooled
            // one.
            method.Statements.Add(
               new CodeAssignStatement(
                  new CodePropertyReferenceExpression(
                     new CodeVariableReferenceExpression("request"),
                     "KeepAlive"),
                  new CodePrimitiveExpression(false)));

            method.Statements.Add(
               new CodeAssignStatement(
                  new CodePropertyReferenceExpression(
                     new CodeVariableReferenceExpression("request"),
                     "UserAgent"),
                  new CodePrimitiveExpression("Evmeto Integration for ServiceNow")));

            method.Statements.Add(
               new CodeMethodReturnStatement(new CodeVariableReferenceExpression("request"))
            );
            codeTypeDeclaration.Members.Add(method);
        }
    }
}
