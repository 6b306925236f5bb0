<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<%@ Import Namespace="WURFL.AspNet" %>
<%@ Import Namespace="WURFL.Aspnet.Extensions.Config" %>
<!DOCTYPE html>
<html>
<head><title>Device</title></head>
<body>
    <p><% Html.MobileView(h => h.ViewContext.Writer.Write("Mobile view (action).")); %></p>
    <p><%= Html.MobileView(h => MvcHtmlString.Create("Mobile view (function).")) %></p>
    <p><% Html.DesktopView(h => h.ViewContext.Writer.Write("Desktop view (action).")); %></p>
    <p><%= Html.DesktopView(h => MvcHtmlString.Create("Desktop view (function).")) %></p>
    <p>IsMobileDeviceRequest: <%= this.IsMobileDeviceRequest() %></p>
    <p>Main file of the &lt;wurfl&gt; section: <%: new ApplicationConfigurer().Build().MainFile %></p>
    <ul>
    <% foreach (var capability in WurflLoader.GetManager().GetDeviceForRequest(Request).GetCaps()) { %>
        <li><%: capability.Name %> = <%: capability.Value %></li>
    <% } %>
    </ul>
</body>
</html>
