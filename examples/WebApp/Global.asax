<%@ Application Codebehind="Global.asax.cs" Inherits="WebApp.Global" Language="C#" %>
