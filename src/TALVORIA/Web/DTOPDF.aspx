<%@ Page Language="C#" AutoEventWireup="false" Inherits="TALVORIA.Web.DTOPDF" %>
