<%@ Application Codebehind="Global.asax.cs" Inherits="ModesUPPIsubSalesMVC4.WebApiApplication" Language="C#" %>
