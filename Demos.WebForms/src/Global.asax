<%@ Application Codebehind="Global.asax.cs" Inherits="Demos.WebForms.Global" Language="C#" %>
