/*
 * Checks a ServiceNow connection configuration and throws ConnectionException on the first problem
 * it finds. Once the URL is confirmed, the outcome rests on which fields are filled in. A user
 * name means basic authentication, and a password is then required. A password alone asks for a
 * user name. An Access Token URL means OAuth, which also needs a valid URL, a Client ID and a
 * Client Secret. If no credentials are set, the method throws.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Service;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class ServiceNowConfigExtensions
    {
        public static void Validate(this ServiceNowConfig config)
        {
            // Url is always required
            if (String.IsNullOrEmpty(config.ServiceNowUrl))
            {
                
                throw EmptyConnectionFieldException("ServiceNow URL");
            }

            if (!config.ServiceNowUrl.IsValidUri())
            {
                throw InvalidUrlException("ServiceNow URL");
            }

            // Basic authentication is checked first, so once a user name is set the OAuth fields
            // are not looked at; for example, a user name with an empty password throws the
            // basic-authentication Password message.
            if (!String.IsNullOrEmpty(config.UserName))
            {
                if (String.IsNullOrEmpty(config.Password))
                {
                    throw BasicAuthenticationException("Password");
                }
                
                return;
            }
            
            if (!String.IsNullOrEmpty(config.Password))
            {
                if (String.IsNullOrEmpty(config.UserName))
                {
                    throw BasicAuthenticationException("User Name");
                }
                
                return;
            }
            
            // OAuth is chosen only by a non-empty Access Token URL; it is checked for validity
            // first, then the Client ID, then the Client Secret.
            if (!String.IsNullOrEmpty(config.AuthorizationUrl))
            {
                if (!config.AuthorizationUrl.IsValidUri())
                {
                    throw InvalidUrlException("Access Token URL");
                }
                
                if (String.IsNullOrEmpty(config.ClientId))
                {
                    throw OAuthAuthenticationException("Client ID");
                }
                
                if (String.IsNullOrEmpty(config.ClientSecret))
                {
                    throw OAuthAuthenticationException("Client Secret");
                }

                return;
            }

            // A Client ID or Client Secret without an Access Token URL gets a request for that
            // URL, not the generic message below.
            if (!String.IsNullOrEmpty(config.ClientId))
            {
                throw OAuthAuthenticationException("Access Token URL");
            }

            if (!String.IsNullOrEmpty(config.ClientSecret))
            {
                throw OAuthAuthenticationException("Access Token URL");
            }

            // Reached only when none of the credential fields are set.
            throw new ConnectionException("Unable to determine authentication method. Please provide username and password or OAuth credentials.");
        }

        private static Exception OAuthAuthenticationException(string name)
        {
            return new ConnectionException("You must configure the " + name + " field when using OAuth authentication.");
        }
        
        private static Exception BasicAuthenticationException(string name)
        {
            return new ConnectionException("You must configure the " + name + " field when using basic authentication.");
        }
        
        private static Exception EmptyConnectionFieldException(string name)
        {
            return new ConnectionException("You must provide a value for the '" + name + "' connection field.");
        }
        
        private static Exception InvalidUrlException(string name)
        {
            return new ConnectionException("You must provide a valid URL for the '" + name + "' connection field.");
        }
    }
}
